/*
 * Holds game-wide static state: ad objects and flags, the selected character, coins, and
 * per-character best times and upgrades for 35 slots. LoadScore fills these from PlayerPrefs and
 * SaveScore writes them back, with keys numbered from 1, so slot 0 is stored as player1 and
 * upgrade1. Character purchases bypass the arrays and go straight to PlayerPrefs.
 */
using UnityEngine;
using System.Xml.Serialization;
using GoogleMobileAds.Api;

public static class PlayerScore {
	public static BannerView bannerView;
	public static InterstitialAd interstitial;

	public static bool ShowAds = true;
	public static bool testingAds = true;
	public static bool AdsStarted = false;
	public static bool bannerActive = false;

	public static int currentPlayer = 0;
	public static int totalCoins = 0;
	public static int totalBronzeCups = 0;
	public static int totalSilverCups = 0;
	public static int totalGoldCups = 0;

	public static bool gameIsOver = false;
	public static bool levelWin = false;
	public static bool levelStarted = false;

	//Player proprieties
	public static float[] playerBestTimes = new float[35];
	public static int[] purchasedCharacters = new int[35];
	public static int[] purchasedUpgrades = new int[35];

	public static int lastLevelScore = 0;
	public static bool gamePlayed = false;
	public static bool onGame = false;
	public static bool gamePaused = false;

	public static int gameMode = 1;

	public static bool UseEnergyMeter = false;



	public static void StartAds()
	{
		// Initialize the Google Mobile Ads SDK.
		string appId = "ADMOB_APP_ID_PLACEHOLDER";
		MobileAds.Initialize(appId);

		// AdsStarted is what LevelStart checks before showing an ad; the first interstitial starts
		// loading right away.
		AdsStarted = true;

		RequestInterstitial();
	}
	public static void RequestBanner()
	{	
		string bannerId = (testingAds) ? "ca-app-pub-3940256099942544/6300978111" : "ADMOB_BANNER_ID_PLACEHOLDER";
		bannerView = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);

		bannerActive = true;
	}

	public static void RequestInterstitial()
	{
		string interstitialId = (testingAds) ? "ca-app-pub-3940256099942544/8691691433" : "ADMOB_INTERSTITIAL_ID_PLACEHOLDER";
		// Each call replaces the stored interstitial with a new one and starts loading it.
		interstitial = new InterstitialAd(interstitialId);
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the interstitial with the request.
		interstitial.LoadAd(request);
	}

	static float startPlayTime, endPlayTime;
	public static void SetStartPlayTime(float v)
	{
		startPlayTime = v;
	}

	public static void SetEndPlayTime(float v)
	{
		endPlayTime = v;
	}

	public static float GetPlayTime()
	{
		// Meaningful only after both the start and end times are set.
		return endPlayTime - startPlayTime;
	}

	public static float GetUserBestTime()
	{
		// 10000 is returned when no slot holds a time; zero entries count as unset, e.g. 0, 12.5,
		// 11.8 gives 11.8.
		float v = 10000f;
		for (int i = 0; i < playerBestTimes.Length; i++)
		{
			if (v > playerBestTimes[i] && playerBestTimes[i] > 0)
				v = playerBestTimes[i];
		}

		return v;
	}

	public static float GetPlayerBestTime(int i)
	{
		return playerBestTimes[i];
	}

	public static void SetPlayerBestTime(int i, float v)
	{
		// Zero means no time yet, so the first finish always records; later only lower times
		// replace it, e.g. stored 12.0 and v 11.5 gives 11.5.
		if (GetPlayerBestTime(i) > v || GetPlayerBestTime(i) == 0)
			playerBestTimes[i] = v;
	}

	public static int GetPurchasedUpgrade(int i)
	{
		return purchasedUpgrades[i];
	}

	public static void PurchaseUpgrade(int i)
	{
		purchasedUpgrades[i]++;
	}

	public static void SetUpgrade(int i, int u)
	{
		purchasedUpgrades[i] = u;
	}

	public static void AddCoins(int v)
	{
		totalCoins+= v;
	}

	public static void UseCoins(int v)
	{
		totalCoins -= v;
	}

	public static int GetCoins()
	{
		return totalCoins;
	}

	public static void PurchaseCharacter(int i)
	{
		PlayerPrefs.SetInt("BuyPlayer" + (i+1), 1);
	}

	public static bool CheckPurchase(int i)
	{
		// An absent key reads as 0, so a never-bought character reports false.
		int purchaseKey = PlayerPrefs.GetInt("BuyPlayer" + (i+1));
			
		return purchaseKey > 0;
	}

	public static void ResetScore()
	{
		levelStarted = false;
		gameIsOver = false;
		levelWin = false;
		lastLevelScore = 0;
	}

	public static void SaveScore()
	{
		// Cup totals are reset here and never written to PlayerPrefs.
		totalBronzeCups = 0;
		totalSilverCups = 0;
		totalGoldCups = 0;

		for (int i = 0; i < playerBestTimes.Length; i++) {
			PlayerPrefs.SetFloat ("player" + (i+1), playerBestTimes [i]);
		}
		for (int i = 0; i < playerBestTimes.Length; i++) {
			PlayerPrefs.SetInt ("upgrade" + (i+1), purchasedUpgrades [i]);
		}

		PlayerPrefs.SetInt ("TotalCoins", totalCoins);
	}

	public static void LoadScore()
	{
		totalBronzeCups = 0;
		totalSilverCups = 0;
		totalGoldCups = 0;

		for (int i = 0; i < playerBestTimes.Length; i++) {
			playerBestTimes[i] = PlayerPrefs.GetFloat ("player" + (i+1));
		}
		for (int i = 0; i < playerBestTimes.Length; i++) {
			purchasedUpgrades[i] = PlayerPrefs.GetInt ("upgrade" + (i+1));
		}

		totalCoins = PlayerPrefs.GetInt ("TotalCoins");

		// An absent flag reads as 0, so the first load grants 1000 coins, replacing any stored
		// total, and saves so it happens only once.
		if (PlayerPrefs.GetInt ("1000Gifted") == 0) 
		{
			PlayerPrefs.SetInt ("1000Gifted", 1);
			totalCoins = 1000;
			SaveScore ();
		}
	}

}
