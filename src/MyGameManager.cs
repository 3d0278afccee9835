/*
 * Turns curRoundTime into minute and second texts, tinting them toward red in the last 30 seconds.
 * When drawHealth is set, it also draws two health bars with IMGUI. Each frame, Update clamps both
 * health values into 0..max before refreshing the timer text, and OnGUI draws the bars from those
 * values.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws the round timer and health bars. MatchNetworkClient overwrites curRoundTime and both
/// players' health.
/// </summary>
public class MyGameManager : MonoBehaviour {
    //extra vars
    public bool drawHealth = false;
    public int hX;
    public int hY;
    public Texture frameTexture;
    public Texture healthTexture;

    public GameObject p1Tower;
    public int p1hX;
    public int p1hY;

    public GameObject p2Tower;
    public int p2hX;
    public int p2hY;

    //gui timer vars
    public float curRoundTime;
    private int minutes;
    private int seconds;
    public Text minTimeText;
    public Text segTimeText;
    public Text sepTimeText;

    public Text roundNumberText;


    public int barLenght = 30;
    public int barHeight = 8;
    public int p1barLenght = 30;
    public int p1barHeight = 8;
    public int p1maxHealth = 10;
    public int p1health = 10;
    public int p2barLenght = 30;
    public int p2barHeight = 8;
    public int p2maxHealth = 10;
    public int p2health = 10;
    public int normalRounds = 2;
    public float roundTime = 60.0f;
    public int extraRounds = 1;
    public float extraRoundTime = 30.0f;
    public int currentRound = 1;

    void Start()
    {

        // minutes and seconds are still 0 here, so the texts show "0" and "00" until the first
        // Update.
        curRoundTime = roundTime;
        this.minTimeText.text = minutes.ToString();
        this.segTimeText.text = seconds.ToString("00");

        SetRoundText();
    }

    void SetRoundText()
    {
        roundNumberText.text = "ROUND " + currentRound.ToString();
    }
    void CalculateGUITime()
    {
        minutes   = (int)Mathf.Ceil(curRoundTime) / 60;
           
        // Seconds round up, e.g. 75.4 gives 1 minute and 16 seconds, and 59.5 gives 1 minute and 0.
        seconds   = (int)Mathf.Ceil( curRoundTime - (minutes * 60.0f) );


        // Below 30 seconds the green channel is time/30, so 15 s gives (1, 0.5, 0), orange; the
        // colour is not reset above 30.
        if (curRoundTime < 30f)
        {
            float redsec = curRoundTime/30f;
            this.minTimeText.color = new Color(1f,redsec,0f);
            this.segTimeText.color = new Color(1f, redsec, 0f);
            this.sepTimeText.color = new Color(1f, redsec, 0f);
        }
        this.minTimeText.text = minutes.ToString();
        this.segTimeText.text = seconds.ToString("00");
    }
	void Update () {
        // Health can arrive from the match client out of range; clamping keeps bar widths between
        // empty and full.
        p1health = Mathf.Clamp(p1health,0,p1maxHealth);
        p2health = Mathf.Clamp(p2health, 0, p2maxHealth);
        
        this.CalculateGUITime();


    }

    void OnGUI()
    {
        if (drawHealth)
        {
            // Player 1's width is negated so its bar grows leftward from p1hX, e.g. 5 of 10 health
            // at length 30 gives -15. Player 2's bar grows rightward.
            GUI.DrawTexture(new Rect(p1hX, p1hY, (float)p1health / p1maxHealth *p1barLenght*-1, p1barHeight), healthTexture);
            GUI.DrawTexture(new Rect(p2hX, p2hY, (float)p2health / p2maxHealth * p2barLenght, p2barHeight), healthTexture);
        }
    }
}
