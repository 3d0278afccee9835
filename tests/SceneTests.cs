/*
 * Drives the example game end to end. Each test logs in or opens a scene, steps the frame driver
 * with scripted waits, clicks, keys and taps, then reads on-screen texts, images and script
 * fields. Ask sends action and value pairs to the game server, both to seed profiles and scores
 * and to read back what the game stored. Many checks sample a value, advance time and sample it
 * again.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using ReuseScroller;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job, through the scenes and the frame driver as the example joins them.
public class SceneTests : GameTest
{
	[Fact]
	public void LoginStoresTheProfileAndFriendsAndMovesOn()
	{
		// Ben (fbid 2002) is stored first so that, once Ana (fbid 1001) logs in, her friends reply
		// can name his fbid.
		Ask("action", "LOADPROFILE", "fbid", "2002", "displayname", "Ben");
		Login();
		Assert.Equal("ModeSelection", Scene);
		Assert.Equal("Ana", Ask("action", "LOADPROFILE", "fbid", "1001"));
		Assert.Contains("\"fbid\":\"2002\"", Ask("action", "FRIENDSCORE", "fbid", "1001"));
	}

	[Fact]
	public void ACancelledLoginStaysOnTheLoginScreenAndTheNextTapLogsIn()
	{
		// A null account makes the login come back cancelled; putting it back and tapping Login
		// again shows the screen still works.
		Account ana = FB.account;
		FB.account = null;
		Login();
		Assert.Contains("User cancelled login", log.ToString());
		Assert.Equal("Login", Scene);
		FB.account = ana;
		Run("click Login", "wait 0.1");
		Assert.Equal("ModeSelection", Scene);
	}

	[Fact]
	public void WithNoServerTheProfileErrorIsLoggedAndTheGameMovesOn()
	{
		// With the game server stopped the profile load fails, yet the scene must still change.
		gameServer.Stop();
		Login();
		Assert.Contains("LoadProfile Error downloading", log.ToString());
		Assert.Equal("ModeSelection", Scene);
	}

	[Fact]
	public void TheDisclaimerPanelOpensAndClosesAndTheLabelBlinks()
	{
		// Opening the scenes directly, with no Login, keeps the title screen up so the label can
		// be watched.
		Scenes.Open(gameServer, matchServer);
		Run("wait 0.1");
		Text label = Find<Text>("TapToPlay");
		// The label's state after 0.1 s must differ from its state one second later.
		bool shown = label.enabled;
		Run("wait 1");
		Assert.NotEqual(shown, label.enabled);
		Run("click Disclaimer");
		// GameObject.Find returns only objects active in the hierarchy, so null means the Login
		// button is no longer active.
		Assert.Null(GameObject.Find("Login"));
		Assert.NotNull(GameObject.Find("Close"));
		Run("click Close");
		Assert.NotNull(GameObject.Find("Login"));
	}

	[Fact]
	public void EscapeQuits()
	{
		bool quit = false;
		Application.quitting += () => quit = true;
		Login();
		Run("key Escape", "wait 0.1");
		Assert.True(quit);
	}

	[Fact]
	public void ChoosingAModeSetsItAndOpensItsScene()
	{
		Login();
		// One Right press must reach the energy race, which both names it and sets the energy
		// meter flag and mode 2.
		Run("click Right", "wait 0.1");
		Assert.Equal("100 m energy race", Find<Text>("ModeName").text);
		Assert.True(PlayerScore.UseEnergyMeter);
		Assert.Equal(2, PlayerScore.gameMode);
		Select();
		Assert.Equal("CharacterSelectionScreen", Scene);
	}

	[Fact]
	public void BrowsingShowsEachRunnersNameSpeedLockAndCost()
	{
		ChooseMode(0);
		Run("wait 0.1");
		Assert.True(Find<AudioSource>("AudioManager").isPlaying);
		Assert.Equal("Dash", Find<Text>("CharacterName").text);
		// The first runner's speed shows as stars filled through Star8 and empty from Star9. Being
		// owned, it has no lock, and 320 is its upgrade price.
		Assert.Equal(1f, Find<Image>("Star8").fillAmount);
		Assert.Equal(0f, Find<Image>("Star9").fillAmount);
		Assert.False(Find<Image>("Lock").enabled);
		Assert.Equal("320", Find<Text>("Cost").text);
		Run("click Right", "wait 0.1");
		Assert.Equal("Blaze", Find<Text>("CharacterName").text);
		Assert.True(Find<Image>("Lock").enabled);
		Assert.Equal("500", Find<Text>("Cost").text);
		Assert.Equal("27.00", Find<Text>("GoldTime").text);
		Run("click Left", "wait 0.1");
		Assert.Equal("Dash", Find<Text>("CharacterName").text);
	}

	[Fact]
	public void BuyingAnUpgradeAndARunnerSpendsCoinsAndARunnerBeyondThemIsRefused()
	{
		ChooseMode(0);
		Run("wait 0.1", "click BuyUpgrade", "click Buy", "wait 0.1");
		// Worked through: 680 after a 320 upgrade means 1000 coins at the start. The next upgrade
		// then costs 640, and Blaze at 500 leaves 180.
		Assert.Equal("680", Find<Text>("TotalCoins").text);
		Assert.Equal("640", Find<Text>("Cost").text);
		Run("click Right", "wait 0.1", "click BuyCharacter", "click Buy", "wait 0.1");
		Assert.Equal("180", Find<Text>("TotalCoins").text);
		Assert.True(PlayerScore.CheckPurchase(1));
		Assert.False(Find<Image>("Lock").enabled);
		// The third runner costs more than the 180 left, so the purchase is refused and the buy
		// group stays open.
		Run("click Right", "wait 0.1", "click BuyCharacter", "click Buy", "wait 0.1");
		Assert.Equal("180", Find<Text>("TotalCoins").text);
		Assert.False(PlayerScore.CheckPurchase(2));
		Assert.NotNull(GameObject.Find("BuyGroup"));
	}

	[Fact]
	public void OnlyABoughtRunnerCanBeSelected()
	{
		ChooseMode(0);
		// Blaze is not bought, so Select must not change the scene even after 2.5 s.
		Run("click Right", "wait 0.1", "click Select", "wait 2.5");
		Assert.Equal("CharacterSelectionScreen", Scene);
		Run("click Left", "wait 0.1");
		Select();
		Assert.Equal("Test100m", Scene);
		Assert.Equal(0, PlayerScore.currentPlayer);
	}

	[Fact]
	public void ATappingRaceEndsWithACupCoinsABestTimeAPostedScoreAnAdAndTheRunners()
	{
		// A German culture writes decimals with a comma. The OWNSCORE check shows the score still
		// goes to the server in the invariant dot form.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		StartRace(0);
		bool adClosed = false;
		PlayerScore.interstitial.OnAdClosed += (sender, e) => adClosed = true;
		TapUntil(200f);
		BotControlScript bot = Runner();
		Assert.InRange(bot.raceTime, 25f, 29f);
		Run("wait 5.5");
		// The cup is spawned by Instantiate, hence the (Clone) suffix; a height change over 0.1 s
		// shows it moves.
		Transform cup = Find<Transform>("GoldCupPrize(Clone)");
		float y = cup.position.y;
		Run("wait 0.1");
		Assert.NotEqual(y, cup.position.y);
		Assert.Equal(1003, PlayerScore.totalCoins);
		Assert.Equal(bot.raceTime, PlayerScore.GetPlayerBestTime(0));
		Assert.Contains("\"besttime\":\"" + bot.raceTime.ToString(CultureInfo.InvariantCulture) + "\"", Ask("action", "OWNSCORE", "fbid", "1001"));
		// Eight more seconds cover the interstitial closing and the return to the selection
		// screen.
		Run("wait 8");
		Assert.True(adClosed);
		Assert.Equal("CharacterSelectionScreen", Scene);
		Run("wait 0.1");
		// The best time shows with two decimals in the current culture, so with a comma here.
		Assert.Equal(bot.raceTime.ToString("00.00"), Find<Text>("BestTime").text);
		Assert.True(GameObject.Find("GoldCup").activeSelf);
	}

	[Fact]
	public void OnTheTrackTheCameraFollowsTheJumpTriggerSetsJumpDownAndTheLaserStopsAtTheRunner()
	{
		StartRace(0);
		Run("wait 0.1");
		LineRenderer laser = Find<LineRenderer>("Laser");
		// With nothing in the way the laser's far end lies at z 5000; once the runner reaches 69.8
		// it stops at z 4.5.
		Assert.Equal(5000f, laser.GetPosition(1).z);
		TapUntil(50f);
		BotControlScript bot = Runner();
		// At 50 the runner is in the jump trigger, and by 72 it has left it. The camera's x tracks
		// the runner's to three decimals.
		Assert.True(bot.anim.GetBool("JumpDown"));
		Assert.Equal(bot.transform.position.x, Find<Transform>("Main Camera").position.x, 3);
		TapUntil(69.8f);
		Assert.Equal(4.5f, laser.GetPosition(1).z, 3);
		TapUntil(72f);
		Assert.False(bot.anim.GetBool("JumpDown"));
	}

	[Fact]
	public void PauseStopsTheRaceClockUntilResumed()
	{
		StartRace(0);
		TapUntil(5f);
		BotControlScript bot = Runner();
		// The first Pause click freezes raceTime and shows the overlay; the second resumes the
		// clock and hides it.
		Run("click Pause", "wait 0.1");
		float time = bot.raceTime;
		Run("wait 1");
		Assert.Equal(time, bot.raceTime);
		Assert.True(Find<Image>("Overlay").enabled);
		Run("click Pause", "wait 1");
		Assert.True(bot.raceTime > time);
		Assert.False(Find<Image>("Overlay").enabled);
	}

	[Fact]
	public void AnEnergyRaceRunsOnPaceAndDrainsTheEnergyBar()
	{
		StartRace(1);
		// A hundred Fire2 presses 0.05 s apart give five seconds of input. That must push pace
		// past 50, while energy drains below 99 but stays at 50 or more.
		for (int i = 0; i < 100; i++)
		{
			Run("button Fire2", "wait 0.05");
		}
		BotControlScript bot = Runner();
		Assert.True(bot.racestarted);
		Assert.True(Find<Slider>("PaceSlider").value > 50f);
		Assert.InRange(Find<Slider>("EnergySlider").value, 50f, 99f);
	}

	[Fact]
	public void TheLeaderboardRanksByBestTimeAndTheFriendsBoardShowsZerosForAFriendWithNone()
	{
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// The board must sort by best time: Dan 24.25, Ana 27.8, Ben 31.5. The gold cup column and
		// MyGoldCups come from subscore1.
		Ask("action", "POSTSCORE", "fbid", "2002", "displayname", "Ben", "subscore1", "2", "subscore2", "0", "subscore3", "1", "besttime", "31.5");
		Ask("action", "POSTSCORE", "fbid", "4004", "displayname", "Dan", "subscore1", "3", "subscore2", "0", "subscore3", "0", "besttime", "24.25");
		Ask("action", "POSTSCORE", "fbid", "1001", "displayname", "Ana", "subscore1", "1", "subscore2", "1", "subscore3", "0", "besttime", "27.8");
		ChooseMode(0);
		Run("click Leaderboard", "wait 0.1");
		Assert.Equal("27.8", Find<Text>("MyBestTime").text);
		Assert.Equal("1", Find<Text>("MyGoldCups").text);
		Assert.NotNull(Find<Image>("MyPicture").sprite);
		// The main board formats times in the current culture, hence 24,25.
		Assert.Equal(new[] { "1 Dan 3 24,25", "2 Ana 1 27,8", "3 Ben 2 31,5" }, Rows());
		Assert.All(Find<ExampleController>("LeaderboardPanel").CellData, item => Assert.NotNull(item.spritepf.texture));
		Run("click Friends", "wait 0.1");
		// The friends board shows rank 0 and the stored 31.5 with its dot. Cleo, who posted
		// nothing, shows zeros.
		Assert.Equal(new[] { "0 Ben 2 31.5", "0 Cleo 0 0" }, Rows());
		Assert.NotNull(All<ScoreCell>()[0].profileImg.sprite);
		Run("click CloseLeaderboard");
		Assert.Null(GameObject.Find("LeaderboardPanel"));
	}

	static string[] Rows()
	{
		// Each row joins rank, name, gold cups and score, in cell order.
		return All<ScoreCell>().Select(c => c.txtRank.text + " " + c.txtDisplayName.text + " " + c.txtCupsGold.text + " " + c.txtScore.text).ToArray();
	}

	[Fact]
	public void TheMatchHudFollowsTheServerUntilExit()
	{
		ChooseMode(2);
		MyGameManager gm = Find<MyGameManager>("GameManager");
		// A state a frame; the timer's texts follow a frame later.
		for (int i = 0; i < matchServer.states; i++, Engine.Frame())
		{
			MatchState state = MatchServer.State(i);
			Assert.Equal(state.currentRoundTime, gm.curRoundTime);
			Assert.Equal(state.playerAhealth, gm.p1health);
			Assert.Equal(state.playerBhealth, gm.p2health);
			// The red channel of the Seconds text stays 0 for the first eight states and is 1 from
			// then on.
			Assert.Equal(i < 8 ? 0f : 1f, Find<Text>("Seconds").color.r);
		}
		Engine.Run(0.5f);
		Assert.False(Find<MatchNetworkClient>("MatchClient").connected);
		Assert.Equal("20", Find<Text>("Seconds").text);
		// Worked number: 30 * 12 / 100 = 3.6, the width of the second GUI rectangle drawn.
		Assert.Equal(30f * 12 / 100, GUI.drawn[1].Item1.width, 3);
		// Polls up to 2000 ms for states + 2 messages, then checks that EXIT is last and that
		// there is one INFO per state.
		Assert.True(SpinWait.SpinUntil(() => matchServer.received.Count == matchServer.states + 2, 2000));
		Assert.Equal("EXIT::player@mail.example::OK", matchServer.received.Last());
		Assert.Equal(matchServer.states, matchServer.received.Count(m => m.StartsWith("INFO::")));
	}

	[Fact]
	public void TheEnemyTowerShakesAndTheLabelKeepsItsRotation()
	{
		ChooseMode(2);
		Engine.Frame();
		Transform tower = Find<Transform>("Tower2");
		float x = tower.position.x;
		Engine.Frame();
		// Sampled on two frames, the tower's x must change yet stay between 4.5 and 5.5.
		Assert.NotEqual(x, tower.position.x);
		Assert.InRange(tower.position.x, 4.5f, 5.5f);
		Find<Transform>("Tower1").rotation = Quaternion.Euler(0f, 90f, 0f);
		Engine.Frame();
		// Turning Tower1 by 90 degrees about y must not turn its label. Here 0 is the quaternion's
		// y part, not an angle.
		Assert.Equal(0f, Find<Transform>("Tower1Label").rotation.y, 3);
	}

	[Fact]
	public void BoxesFallAndAreRemovedFarBelowThePlayer()
	{
		ChooseMode(3);
		Run("wait 2");
		CubeFall box = All<CubeFall>()[0];
		float y = box.transform.position.y;
		Run("wait 1");
		Assert.True(box.transform.position.y < y);
		Run("wait 15");
		// Object's bool operator makes a destroyed box test false.
		Assert.False(box);
		Assert.Equal("000/000", Find<Text>("Points").text);
	}
}
