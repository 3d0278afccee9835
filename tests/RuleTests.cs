/*
 * Builds a runner, plus start and goal boxes where needed, on plain GameObjects and moves it on
 * with CnInputManager presses and Engine.Frame or Engine.Run. Each test then asserts on the public
 * fields of BotControlScript, on PlayerScore's saved values or on what JsonHelper parses, so each
 * test pins down one rule by its numbers.
 */
using System.Linq;
using CnControls;
using UnityEngine;
using Xunit;

// The rules that the race and the shop rest on, through the scripts on stand-in objects and frames.
public class RuleTests : GameTest
{
	/// <summary>
	/// Set only by MakeRunner, so every test that reads bot must call MakeRunner first.
	/// </summary>
	BotControlScript bot;

	// A runner with base speed 4, so its top speed is 4.
	void MakeRunner(bool useEnergyMeter)
	{
		PlayerScore.UseEnergyMeter = useEnergyMeter;
		bot = new GameObject("Runner").AddComponent<BotControlScript>();
		bot.characterId = 1;
		bot.baseSpeed = 4f;
		Engine.Frame();
	}

	/// <summary>
	/// Runs framesAfter + 1 frames after the press: 0 gives the one frame that sees it, and 14
	/// gives 15.
	/// </summary>
	void Tap(string button, int framesAfter = 0)
	{
		CnInputManager.Press(button);
		for (int i = 0; i <= framesAfter; i++)
		{
			Engine.Frame();
		}
	}

	[Fact]
	public void TapsMustAlternateAndTheirRateSetsTheTargetSpeedUpToTheCap()
	{
		MakeRunner(false);
		Tap("Fire1");
		Assert.Equal(4f, bot.targetSpeed);
		// A second Fire1 in a row must leave nextButton at 2 and every timearray entry at its
		// starting 0.0075, so pressing the same button twice records nothing.
		Tap("Fire1");
		Assert.Equal(2, bot.nextButton);
		Assert.All(bot.timearray, t => Assert.Equal(0.0075f, t));
		// Six taps 0.25 s apart fill the five intervals: 4 taps a second of tapsK 11.
		for (int i = 0; i < 6; i++)
		{
			Tap(i % 2 == 0 ? "Fire2" : "Fire1", 14);
		}
		// 4 taps a second times top speed 4 over tapsK 11 gives 16 / 11 ≈ 1.45, checked to two
		// decimals.
		Assert.Equal(4f * 4f / 11f, bot.timeaverage, 2);
		// Taps two frames apart come fast enough that timeaverage reaches the top speed of 4 and
		// stays there.
		for (int i = 0; i < 5; i++)
		{
			Tap(i % 2 == 0 ? "Fire2" : "Fire1", 1);
		}
		Assert.Equal(4f, bot.timeaverage);
	}

	[Fact]
	public void TheTargetSpeedHoldsForTheGracePeriodThenDecays()
	{
		MakeRunner(false);
		Tap("Fire1");
		// After 0.15 s the target is still 4, and after 1.15 s in all it rounds to 3.5 at one
		// decimal.
		Engine.Run(0.15f);
		Assert.Equal(4f, bot.targetSpeed);
		Engine.Run(1f);
		Assert.Equal(3.5f, bot.targetSpeed, 1);
	}

	[Fact]
	public void TheFinishStopsTheClockAndGivesTheAverageSpeed()
	{
		new GameObject("RaceStart").AddComponent<BoxCollider>();
		GameObject goal = new GameObject("RaceGoal");
		goal.AddComponent<BoxCollider>();
		goal.transform.position = new Vector3(100f, 0f, 0f);
		MakeRunner(false);
		Engine.Run(2f);
		// The runner stands at the origin inside the RaceStart box, which starts the race.
		Assert.True(bot.racestarted);
		bot.transform.position = goal.transform.position;
		Engine.Run(1f);
		Assert.True(bot.raceover);
		// The second after the jump onto the goal is not counted, so raceTime stays near the 2 s
		// run before it.
		Assert.InRange(bot.raceTime, 1.95f, 2.05f);
		// 100 units at 1.5 units a metre in raceTime seconds.
		Assert.Equal(240f / bot.raceTime, bot.average_kmph, 2);
	}

	[Fact]
	public void EnergyDrainsAboveSpeedOneRefillsBelowAndAnEmptyRunnerIsCappedAtOne()
	{
		MakeRunner(true);
		bot.currentEnergy = 50f;
		bot.currentSpeed = bot.targetSpeed = 4f;
		Engine.Run(1f);
		// Starting at 50 with speed 4 kept up, one second must leave about 46, a drain of about 4.
		Assert.InRange(bot.currentEnergy, 45.5f, 46.5f);
		bot.currentEnergy = 0f;
		bot.targetSpeed = 4f;
		Engine.Frame();
		// With no energy left, a target of 4 must drop to at most 1 within one frame.
		Assert.InRange(bot.targetSpeed, 0.9f, 1f);
		bot.currentSpeed = bot.targetSpeed = 0f;
		bot.currentEnergy = 10f;
		Engine.Run(1f);
		// Refills at 1.5 times the top speed a second.
		Assert.Equal(16f, bot.currentEnergy, 0);
		Engine.Run(20f);
		// 20 more seconds at 6 a second would pass 100, so the energy must stop at exactly 100.
		Assert.Equal(100f, bot.currentEnergy);
	}

	[Fact]
	public void ABestTimeIsKeptOnlyWhenFasterAndTheUsersBestIsOverAllRunners()
	{
		// With no time saved, the user's best is 10000.
		Assert.Equal(10000f, PlayerScore.GetUserBestTime());
		PlayerScore.SetPlayerBestTime(0, 30f);
		// 32 is slower than the 30 already kept for runner 0, so it must be ignored.
		PlayerScore.SetPlayerBestTime(0, 32f);
		PlayerScore.SetPlayerBestTime(2, 28f);
		Assert.Equal(30f, PlayerScore.GetPlayerBestTime(0));
		Assert.Equal(28f, PlayerScore.GetUserBestTime());
	}

	[Fact]
	public void TheCoinGiftIsGivenOnceAndPurchasesAreKeptByKey()
	{
		PlayerScore.LoadScore();
		Assert.Equal(1000, PlayerScore.totalCoins);
		PlayerScore.UseCoins(300);
		PlayerScore.SaveScore();
		// Reloading after the save must give 700, not another 1000, so the gift comes only once.
		PlayerScore.LoadScore();
		Assert.Equal(700, PlayerScore.totalCoins);
		PlayerScore.PurchaseCharacter(1);
		// Character 1 is kept under BuyPlayer2.
		Assert.Equal(1, PlayerPrefs.GetInt("BuyPlayer2"));
		Assert.True(PlayerScore.CheckPurchase(1));
		Assert.False(PlayerScore.CheckPurchase(0));
	}

	[Fact]
	public void JsonHelperReadsATopLevelArray()
	{
		// The unknown other key is skipped, and the second object's missing playerBhealth must
		// stay 0.
		MatchState[] states = JsonHelper.getJsonArray<MatchState>("[{\"currentRoundTime\":42,\"playerBhealth\":7,\"other\":1},{\"currentRoundTime\":41}]");
		Assert.Equal(new[] { 42, 41 }, states.Select(s => s.currentRoundTime));
		Assert.Equal(7, states[0].playerBhealth);
		Assert.Equal(0, states[1].playerBhealth);
	}
}
