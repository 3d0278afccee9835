/*
 * Spawns the chosen character at the start line and hooks the follow camera to it, then each
 * physics step copies the character's BotControlScript speed, energy, time and velocity into the
 * HUD. Once the race is over, Update runs a timed sequence: a 5 second wait, a prize picked from
 * the race time, an 8 second wait, then an interstitial ad if one is loaded, and finally the
 * character selection scene.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
using System;
using GoogleMobileAds.Api;
using UnityEngine.UI;

public class LevelStart : MonoBehaviour {
	public int playerIndex;				//Player Model
	public GameObject[] playerprefabs;	//Player Model Choices
	public float PlayerScale = 1f;
	public GameObject mCamera;
	public bool cameraBehindPlayer = false;

	public float StartPosition = -1f;
	private GameObject player;
	public GameObject[] cupsprefabs;
	private GameObject cup;
	private GameObject coin;
	public Slider paceSlider;
	public Slider energySlider;
	public Text velocityText;
	public Text racetimeText;

	private BotControlScript bcs;
	private bool raceover = false;
	private bool countDown = false;
	public bool levelLoaded = false;
	private float countDownTime = 5f;
	private bool prizeGiven = false;
	private bool prizeFinished = false;

	private void Start () {
		playerIndex = PlayerScore.currentPlayer;

		// Spawned at StartPosition on x and turned 90 degrees about y; the index comes from the
		// shared selection, so it must lie within playerprefabs.
		player = Instantiate (playerprefabs [playerIndex], new Vector3 (StartPosition, 0f, 0f), Quaternion.Euler (0, 90, 0));
		player.transform.localScale = new Vector3 (PlayerScale, PlayerScale, PlayerScale);

		bcs = player.GetComponent<BotControlScript> ();

		CameraFollow cf = mCamera.GetComponent<CameraFollow> ();
		cf.target = player.transform;
		// The offset is the camera's placement relative to the freshly spawned player, captured
		// before anything moves.
		cf.offset = mCamera.transform.position - cf.target.position;

		if (cameraBehindPlayer) {
			cf.cameraBehindPlayer = cameraBehindPlayer;

			mCamera.transform.position = cf.target.InverseTransformVector (cf.target.position + cf.offset);
			// Parenting makes the camera move and turn with the player from now on.
			mCamera.transform.parent = player.transform;
		}
	}

	private void FixedUpdate () {
		if (bcs != null) {
			raceover = bcs.raceover;
		}
		// Sliders show percentages, e.g. currentSpeed 6 with maxSpeed 12 gives 50.
		paceSlider.value = (bcs.currentSpeed / bcs.maxSpeed) * 100;
		energySlider.value = (bcs.currentEnergy / bcs.maxEnergy) * 100;
		racetimeText.text = bcs.raceTime.ToString ("0.00") + " s";
		velocityText.text = bcs.kmph.ToString ("0.00") + " KM/H";
	}

	private void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)){
			SceneManager.LoadScene("CharacterSelectionScreen");
		}

		if (raceover)
		{
			if (!countDown)
			{
				// The first frame after the race ends only arms the countdown; the 5 seconds start
				// counting on the next frame.
				countDown = true;
			}
			else
			{
				countDownTime -= Time.deltaTime;

				if (countDownTime <= 0f)
				{
					if (!prizeGiven)
					{
						prizeGiven = true;
						// Thresholds are tried in order and the first one met wins, e.g. raceTime
						// 11.2 with goals 10, 12, 14 gives prize 1.
						if (bcs.raceTime <= bcs.prizesGoal[0]) {
							GivePrize (0);
						} else if (bcs.raceTime <= bcs.prizesGoal[1]) {
							GivePrize (1);
						} else if (bcs.raceTime <= bcs.prizesGoal[2]) {
							GivePrize (2);
						} else {
							GivePrize (3);
						}
						// Rearmed so the prize display stays up for 8 seconds before the ad or
						// scene change.
						countDownTime = 8f;
					}
					else
					{
						if (prizeFinished)
						{
							if (PlayerScore.AdsStarted && PlayerScore.interstitial.IsLoaded())
							{
								// Shown once; HandleOnAdClosed ends the level when it closes.
								prizeFinished = false;
								PlayerScore.interstitial.OnAdClosed += HandleOnAdClosed;
								PlayerScore.interstitial.Show();
							} else
							{
								EndLevel ();
							}
						}
					}
				}
			}
		}
	}

	private void GivePrize(int i) {
		float scale = 0.5f;
		// Prizes 0, 1 and 2 pay 3, 2 and 1 coins and get cups from cupsprefabs 0 to 2; prize 3
		// gets no cup but is raised to 1 coin below, so every finish pays at least one.
		int coinNum = 3 - i;
		if (i != 3) {
			cup = Instantiate (cupsprefabs [i], new Vector3 (mCamera.transform.position.x, player.transform.position.y + 12.5f, player.transform.position.z), Quaternion.Euler (0, 0, 0));
			cup.transform.localScale = new Vector3 (scale, scale, scale);
			bcs.animSpeed = 1f;
			if (i == 0) {
				bcs.anim.SetBool("celeb01", true);
			}
			if (i == 1) {
				bcs.anim.SetBool("celeb02", true);
			}
			if (i == 2) {
				bcs.anim.SetBool("celeb03", true);
			}
		} else {
			coinNum = 1;
			bcs.animSpeed = 1f;
			bcs.anim.SetBool("celeb04", true);
		}

		if (coinNum == 1) {
			// Index 3 of cupsprefabs is the coin; coins float 20 units above the player, centred
			// on the camera's x and spread 1 or 1.5 units apart.
			coin = Instantiate (cupsprefabs [3], new Vector3 (mCamera.transform.position.x, player.transform.position.y + 20f, player.transform.position.z - 2.5f), Quaternion.Euler (0, 0, 0));
			coin.transform.localScale = new Vector3 (scale, scale, scale);
		}
		if (coinNum == 2) {
			coin = Instantiate (cupsprefabs [3], new Vector3 (mCamera.transform.position.x - 1f, player.transform.position.y + 20f, player.transform.position.z - 2.5f), Quaternion.Euler (0, 0, 0));
			coin.transform.localScale = new Vector3 (scale, scale, scale);
			coin = Instantiate (cupsprefabs [3], new Vector3 (mCamera.transform.position.x + 1f, player.transform.position.y + 20f, player.transform.position.z - 2.5f), Quaternion.Euler (0, 0, 0));
			coin.transform.localScale = new Vector3 (scale, scale, scale);
		}
		if (coinNum == 3) {
			coin = Instantiate (cupsprefabs [3], new Vector3 (mCamera.transform.position.x, player.transform.position.y + 20f, player.transform.position.z - 2.5f), Quaternion.Euler (0, 0, 0));
			coin.transform.localScale = new Vector3 (scale, scale, scale);
			coin = Instantiate (cupsprefabs [3], new Vector3 (mCamera.transform.position.x - 1.5f, player.transform.position.y + 20f, player.transform.position.z - 2.5f), Quaternion.Euler (0, 0, 0));
			coin.transform.localScale = new Vector3 (scale, scale, scale);
			coin = Instantiate (cupsprefabs [3], new Vector3 (mCamera.transform.position.x + 1.5f, player.transform.position.y + 20f, player.transform.position.z - 2.5f), Quaternion.Euler (0, 0, 0));
			coin.transform.localScale = new Vector3 (scale, scale, scale);
		}

		// Only a faster time replaces the stored best; saving afterwards writes times, upgrades
		// and coins to PlayerPrefs.
		PlayerScore.SetPlayerBestTime (playerIndex, bcs.raceTime);
		PlayerScore.AddCoins (coinNum);

		PlayerScore.SaveScore();

		FacebookManager.Instance().PostScore();

		prizeFinished = true;
	}

	public void HandleOnAdClosed(object sender, EventArgs args)
	{
		// Destroys the shown ad before leaving the scene.
		PlayerScore.interstitial.Destroy();
		EndLevel ();
	}

	private void EndLevel()
	{
		// Every branch loads the character selection scene.
		if (SceneManager.GetActiveScene().name == "Test100m") {
			SceneManager.LoadScene ("CharacterSelectionScreen");
		} else if (SceneManager.GetActiveScene().name == "Test200m") {
			SceneManager.LoadScene ("CharacterSelectionScreen");
		} else {
			SceneManager.LoadScene ("CharacterSelectionScreen");
		}
	}
}
