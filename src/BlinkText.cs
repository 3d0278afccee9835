using UnityEngine;
using UnityEngine.UI;

public class BlinkText : MonoBehaviour
{

	private float nextSwitchTime;
	private Text myText;
	public float blinkTime = 1; //"Public" so I can set this from the Inspector
	// Use this for initialization
	void Start()
	{
		//Just get a reference to the Text component on this GameObject
		myText = GetComponent<Text>();
	}

	// Update is called once per frame
	void Update()
	{
		// nextSwitchTime starts at zero, so the label hides on the first frame; blinkTime zero
		// toggles every frame.
		if (Time.time >= nextSwitchTime)
		{
			// Only the Text is disabled, so this script keeps updating.
			myText.enabled = !myText.enabled;
			//This amount is how long I want each on or off state to be.
			nextSwitchTime = Time.time + blinkTime;

		}
	}
}
