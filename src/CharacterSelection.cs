/*
 * Runs a character-select screen: one copy of each character prefab is spawned in a row along
 * negative x, and the camera eases sideways to whichever one is current. GoLeft and GoRight only
 * move nextCharacterIndex; Update notices the change and calls ChangeCharacter, which fills in the
 * name, speed stars, cost, goal times and earned cup from that character's BotControlScript and
 * PlayerScore. Purchases spend PlayerScore coins and save before the display is redrawn.
 * SelectCharacter locks navigation and plays a wave; after two seconds it stores the choice in
 * PlayerScore and loads SceneName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


[System.Serializable]
public class Player2{
	public string nickname;
	public string money1;
	public string money2;
}


public class CharacterSelection : MonoBehaviour
{
	public Transform myMainCamera;
	public string SceneName;
	public GameObject[] characters;
	public GameObject[] selectCharacters;
	/// <summary>
	/// Index whose stats are on screen. It is set to -1 at the end of Start so the first Update
	/// always sees a difference from nextCharacterIndex.
	/// </summary>
	public int curCharacterIndex;
	int maxCharacterIndex;

	/// <summary>
	/// Index requested by the arrow buttons; Update copies it into curCharacterIndex once per
	/// change.
	/// </summary>
	public int nextCharacterIndex;
	public Vector3 cameraTargetPos;
	public float characterSeparation = 5f;
	public float cameraSpeed = 2.0f;
	public Image[] coinImages;

	public GameObject buyGroup;

	public Image lockImage;
	public GameObject costImage;
	public Text characterNameText;
	public Text levelCostText;
	public Text levelCostTextX;
	public GameObject upgradeImage;
	public Image[] starSpeed;
	public Text levelStarText;
	public Text levelStarTextX;
	public Text totalCoinsText;
	public Text[] goalTimesText;
	public Text[] goalTimesTextShadows;

	public Text bestTimeTextWord;
	public Text bestTimeText;

	public GameObject[] cupsGoal;
	public GameObject[] cupsEarned;

	public Text buyText;
	public Text buyshadowText;

	public GameObject fbimagen;
    public Text myDisplayName;
	public Text ScoreText;
	public Text SubScore1Text;
	public Text SubScore2Text;
	public Text SubScore3Text;

	/// <summary>
	/// Set by SelectCharacter and never cleared here, so after a pick the arrows stop working until
	/// the scene loads again.
	/// </summary>
	bool playerSelected;

	public ReuseScroller.ExampleController leaderboardUI;

	void Start()
	{
		AudioManager.PlayMusic(0);
		Debug.Log("Android Ads Start");
		if (PlayerScore.ShowAds) {
			if(!PlayerScore.AdsStarted){
				PlayerScore.StartAds();
			} else {
				PlayerScore.RequestInterstitial();
			}
		}
		PlayerScore.LoadScore();
		buyGroup.SetActive(false);
		curCharacterIndex = 0;
		nextCharacterIndex = 0;
		cameraTargetPos = new Vector3(0f, 1.2f, 15f);
		myMainCamera.position = cameraTargetPos;
		maxCharacterIndex = characters.Length - 1;
		selectCharacters = new GameObject[characters.Length];

		for (var i = 0; i < characters.Length; i++)
		{
			// Character i sits at x = -i * characterSeparation, so index 3 with separation 5 is at
			// x = -15. ChangeCharacter aims the camera at that same x.
			GameObject go = Instantiate(characters[i], new Vector3(-i * characterSeparation, 0.5f, 0), characters[i].transform.rotation);
			go.GetComponent<Rigidbody>().useGravity = false;
			// With gravity off and every axis frozen, the display models cannot fall or be knocked
			// out of line.
			go.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			// A prefab already marked purchased stays purchased; otherwise ownership comes from
			// the saved purchase record for slot i.
			if (!go.GetComponent<BotControlScript>().purchased) {
				go.GetComponent<BotControlScript>().purchased = PlayerScore.CheckPurchase(i);
			}
			selectCharacters[i] = go;
		}
		
		// Setting -1 while nextCharacterIndex takes the saved player makes the first Update run
		// ChangeCharacter and show that character.
		curCharacterIndex = -1;
		nextCharacterIndex = PlayerScore.currentPlayer;		
		totalCoinsText.text = PlayerScore.totalCoins.ToString();
		bestTimeText.text = "00.00";
		goalTimesText[0].text = "00.00";
		goalTimesText[1].text = "00.00";
		goalTimesText[2].text = "00.00";
		goalTimesTextShadows[0].text = "00.00";
		goalTimesTextShadows[1].text = "00.00";
		goalTimesTextShadows[2].text = "00.00";	
		
		cupsEarned[0].SetActive(false);
		cupsEarned[1].SetActive(false);
		cupsEarned[2].SetActive(false);	
	}

	void GUIRefresh()
	{
		totalCoinsText.text = PlayerScore.totalCoins.ToString();
		ChangeCharacter();
	}

	void Update() 
	{

		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		// Each frame covers a share of the remaining distance set by deltaTime times cameraSpeed,
		// so the camera slows as it nears the target.
		myMainCamera.position = Vector3.Slerp(myMainCamera.position, cameraTargetPos, Time.deltaTime * cameraSpeed);

		if (nextCharacterIndex == curCharacterIndex) {
			return;
		}

		curCharacterIndex = nextCharacterIndex;
		ChangeCharacter();
		
	}
	
	public void GoLeft()
	{
		if (nextCharacterIndex > 0 && !playerSelected) {
			nextCharacterIndex -= 1;
		}
	}

	public void GoRight()
	{
		if (nextCharacterIndex < maxCharacterIndex && !playerSelected) {
			nextCharacterIndex += 1;
		}
	}
	
	public void ChangeCharacter()
	{
		cameraTargetPos = new Vector3(curCharacterIndex * characterSeparation * -1, 1.2f, 15f);
		BotControlScript botControl = selectCharacters[curCharacterIndex].GetComponent<BotControlScript>();
		botControl.UpdateStats();
		if (botControl)
		{
			characterNameText.text = botControl.characterName;
			float totalStars = botControl.maxSpeed;
			// There are ten stars, each worth 0.5 of maxSpeed. For 2.3, the first four fill fully,
			// the fifth gets 0.3 / 0.5 = 0.6, and the rest get zero or negative fractions.
			for(int s=0;s<10;s++){
				starSpeed[s].fillAmount = (totalStars > 0.5f)?1:(totalStars/0.5f);
				totalStars -= 0.5f;
			}


			if (botControl.purchased)
			{
				lockImage.enabled = false;
				costImage.SetActive(false);
				levelCostText.enabled = false;
				levelCostTextX.enabled = false;
				upgradeImage.SetActive(false);
				// The upgrade cost shows only while fewer than ten speed upgrades are bought; at
				// ten, the upgrade controls stay hidden.
				if (botControl.speedUpgrades < 10)
				{
					upgradeImage.SetActive(true);
					levelCostText.enabled = true;
					levelCostTextX.enabled = true;
					levelCostText.text = botControl.nextUpgradeCost.ToString();
				}
			}
			else
			{
				levelCostText.text = botControl.unlockCost.ToString();
				lockImage.enabled = true;
				costImage.SetActive(true);
				levelCostText.enabled = true;
				levelCostTextX.enabled = true;
				upgradeImage.SetActive(false);
			}

			goalTimesText[0].text = botControl.prizesGoal[0].ToString("00.00");
			goalTimesText[1].text = botControl.prizesGoal[1].ToString("00.00");
			goalTimesText[2].text = botControl.prizesGoal[2].ToString("00.00");
			goalTimesTextShadows[0].text = botControl.prizesGoal[0].ToString("00.00");
			goalTimesTextShadows[1].text = botControl.prizesGoal[1].ToString("00.00");
			goalTimesTextShadows[2].text = botControl.prizesGoal[2].ToString("00.00");	
			// This stays on screen when there is no recorded time, that is, when the best time is
			// zero or less.
			bestTimeText.text = "--.--";
			cupsEarned[0].SetActive(false);
			cupsEarned[1].SetActive(false);
			cupsEarned[2].SetActive(false);	
			if (PlayerScore.GetPlayerBestTime(curCharacterIndex) > 0f) {
				bestTimeText.text = PlayerScore.GetPlayerBestTime(curCharacterIndex).ToString("00.00");
				// The time is rounded to hundredths, so 12.347 becomes 12.35. With goals 12, 13
				// and 15 that earns only the second cup: the checks stop at the first goal met, so
				// at most one cup shows.
				float prizesTime = Mathf.Round(PlayerScore.GetPlayerBestTime(curCharacterIndex) * 100f) / 100f;
				if (prizesTime <= botControl.prizesGoal[0]) {
					cupsEarned[0].SetActive(true);
				} else if (prizesTime <= botControl.prizesGoal[1]) {
					cupsEarned[1].SetActive(true);
				} else if (prizesTime <= botControl.prizesGoal[2]) {
					cupsEarned[2].SetActive(true);
				}
			}
		}
	}

	public void SelectCharacter()
	{
		BotControlScript botControl = selectCharacters[curCharacterIndex].GetComponent<BotControlScript>();
		// Unowned characters cannot be picked, so the button does nothing for them.
		if (!botControl.purchased) {
			return;
		}
		playerSelected = true;
		botControl.anim.speed = 1.3f;
		botControl.anim.SetBool("Wave", true);
		// The coroutine reads curCharacterIndex after the wait. The arrows are locked by then, so
		// it still names the waving character.
		StartCoroutine(WaitSeconds(2.0f));

	}

	public void BuyCoinClick()
	{
		// This only opens the confirmation group with its text; BuyClick decides what is actually
		// bought.
		buyGroup.SetActive(true);
		buyText.text = "Get this Character?";
		buyshadowText.text = "Get this Character?";

	}

	public void BuyUpgradeClick()
	{
		buyGroup.SetActive(true);
		buyText.text = "Get this Upgrade?";
		buyshadowText.text = "Get this Upgrade?";
	}


	public void BuyCancelClick()
	{
		buyGroup.SetActive(false);

	}

	public void cfgClick()
	{
	}

	public void LeaderboardClick()
	{
		// The UI references are handed to the FacebookManager singleton before GetScore and
		// GetGlobalScore run. NetworkClient.OwnScore writes into these same ScoreText and SubScore
		// fields when its response arrives.
		FacebookManager.Instance().fbimagen = fbimagen;
		FacebookManager.Instance().GetProfilePIC("me");
		myDisplayName.text = FacebookManager.Instance().displayName;
        FacebookManager.Instance().ScoreText = ScoreText;
		FacebookManager.Instance().SubScore1Text = SubScore1Text;
		FacebookManager.Instance().SubScore2Text = SubScore2Text;
		FacebookManager.Instance().SubScore3Text = SubScore3Text;
		FacebookManager.Instance().GetScore();
		FacebookManager.Instance().leaderboardUI = leaderboardUI;
		FacebookManager.Instance().GetGlobalScore();		
	}

	public void cfgCancelClick()
	{

	}

	public void BuyClick()
	{
		BotControlScript botControl = selectCharacters[curCharacterIndex].GetComponent<BotControlScript>();
		// Owned characters get a speed upgrade and others get unlocked, so one confirm button
		// serves both dialogs.
		if (botControl.purchased)
		{
			PurchaseUpgrade();
		}
		else
		{
			PurchaseCharacter();
		}
	}

	public void PurchaseUpgrade()
	{

		BotControlScript botControl = selectCharacters[curCharacterIndex].GetComponent<BotControlScript>();
		// Without enough coins nothing is charged and the dialog stays open.
		if (PlayerScore.totalCoins >= botControl.nextUpgradeCost)
		{
			PlayerScore.UseCoins(botControl.nextUpgradeCost);
			PlayerScore.PurchaseUpgrade(curCharacterIndex);
			PlayerScore.SaveScore();
			// GUIRefresh updates the coin total and reruns ChangeCharacter, which calls
			// UpdateStats on the character before redrawing.
			GUIRefresh();
			BuyCancelClick();
		}
	}

	public void PurchaseCharacter()
	{
		BotControlScript botControl = selectCharacters[curCharacterIndex].GetComponent<BotControlScript>();
		if (botControl.purchased)
		{
			return;
		}
		if (PlayerScore.totalCoins >= botControl.unlockCost)
		{
			PlayerScore.UseCoins(botControl.unlockCost);
			PlayerScore.PurchaseCharacter(curCharacterIndex);
			PlayerScore.SaveScore();
			// The spawned instance's flag was only set in Start, so it is updated here for the
			// redraw and for later SelectCharacter checks.
			botControl.purchased = true;
			GUIRefresh();
			BuyCancelClick();
		}
	}

	public IEnumerator WaitSeconds (float seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		// The choice is stored in PlayerScore before the scene changes; Start reads its starting
		// index from the same value.
		PlayerScore.currentPlayer = curCharacterIndex;
		SceneManager.LoadScene(SceneName);

	}
}
