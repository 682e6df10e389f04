using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a fresh scene as the start builds it, with its own saves and leaderboard.
public class GameTests : IDisposable
{
	readonly string prefs = Directory.CreateTempSubdirectory().FullName;
	readonly StringWriter console = new StringWriter();
	readonly Dreamlo board;
	Scene scene;

	public GameTests()
	{
		// Binding to port 0 lets the system pick a free port, which is released at once so that
		// the Dreamlo server can take it.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		board = new Dreamlo(port);
		// Both variables must be set before new Scene(): Scene reads DREAMLO_URL while building,
		// and PlayerPrefs reads PLAYERPREFS_DIR on every access.
		Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", prefs);
		Environment.SetEnvironmentVariable("DREAMLO_URL", "http://127.0.0.1:" + port + "/lb/");
		Console.SetOut(console);
		scene = new Scene();
	}

	public void Dispose()
	{
		board.Stop();
		Directory.Delete(prefs, true);
	}

	/// <summary>
	/// Runs every command in order and returns only the last screen. Since Screen clears the played
	/// sounds, sounds from earlier commands do not show in it.
	/// </summary>
	string Run(params string[] commands) => commands.Select(scene.Run).ToArray()[^1];

	static T[] Active<T>() => Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

	/// <summary>
	/// Positions come in Engine.objects order, which is creation order, so a reused clone keeps its
	/// place in the array.
	/// </summary>
	static float[] Pieces(string tag) => Engine.objects.Where(g => g.activeSelf && g.name == tag + "(Clone)").Select(g => g.transform.position.z).ToArray();

	[Fact]
	public void SavedStateSurvivesARestartAndKeysChangeIt()
	{
		Assert.Contains("level: LEVEL 03", Run("wait 0.3", "key I", "key I"));
		Assert.Contains("level: LEVEL 02", Run("key R"));
		Assert.Contains("<playerLevel>2</playerLevel>", File.ReadAllText(Path.Combine(prefs, "system")));
		// A new Scene resets the engine but keeps the prefs folder, so the saved level 2 is
		// expected to load again.
		scene = new Scene();
		Assert.Equal(2, SaveManager.Instance.state.playerLevel);
		Run("key D");
		Assert.False(PlayerPrefs.HasKey("system"));
	}

	[Fact]
	public void TopBarShowsTheLevelAfterAQuarterSecondAndFollowsUpdateState()
	{
		// 0.2 s is 12 frames and the level text is still empty; 0.1 s more, 18 frames in all,
		// shows it.
		Assert.Contains("level: \n", Run("wait 0.2"));
		Assert.Contains("level: LEVEL 01", Run("wait 0.1"));
		Assert.Contains("level: LEVEL 07", Run("set SaveManager.state.playerLevel 7", "click SaveManager.UpdateState"));
	}

	[Fact]
	public void RoundStartShowsTheTutorialFadesMusicInAndCountsSeconds()
	{
		string screen = Run("play");
		Assert.Contains("tutorial shown", screen);
		Assert.Contains("timer: 1 SEC.", screen);
		Assert.InRange(GameController.instance.music.volume, 0f, 0.1f);
		Assert.Equal(350, GameController.instance.winMaxSpeed);
		Assert.Contains("<tutorialCount>1</tutorialCount>", File.ReadAllText(Path.Combine(prefs, "system")));
		screen = Run("wait 2.5");
		Assert.Contains("tutorial shown", screen);
		Assert.Contains("timer: 3 SEC.", screen);
		Assert.Equal(0.5f, GameController.instance.music.volume);
		Assert.DoesNotContain("tutorial", Run("wait 1"));
		// The first play saved tutorialCount 1. Four more plays still show the tutorial and the
		// next one does not, so it is expected on the first five rounds only.
		Assert.Contains("tutorial shown", Run("play", "play", "play", "play"));
		Assert.DoesNotContain("tutorial", Run("play"));
		Run("set SaveManager.state.playerLevel 12", "play");
		Assert.Equal(600, GameController.instance.winMaxSpeed);
		Run("set SaveManager.state.playerLevel 1", "set SaveManager.state.playMode 1", "play");
		Assert.Equal(600, GameController.instance.winMaxSpeed);
	}

	[Fact]
	public void SpeedHudShowsTheSpeedAndFillsNoMoreThanTheWhole()
	{
		Assert.Contains("speed: 300\nspeedImage: fill 0.375\n", Run("play", "set GameController.speed 300", "wait 0.1"));
		// Image clamps fillAmount to the range 0 to 1, so speed 1000 prints fill 1.
		Assert.Contains("speed: 1000\nspeedImage: fill 1\n", Run("set GameController.speed 1000", "wait 0.1"));
	}

	[Fact]
	public void GameOverEndsTheRoundOnceAndShowsAnInterstitial()
	{
		string screen = Run("play", "wait 1.5", "click GameController.OnGameOver");
		Assert.Contains("lostPanel shown", screen);
		Assert.Contains("sound: gameOverSound\nsound: gameLost", screen);
		// After a loss, OnGameWin is expected to change nothing: there is no win panel and no
		// level raise, and the timer stays at 2 SEC. through the 3 s wait.
		screen = Run("click GameController.OnGameWin", "wait 3");
		Assert.DoesNotContain("winPanel", screen);
		Assert.Contains("timer: 2 SEC.", screen);
		Assert.Contains("level: LEVEL 01", screen);
		Assert.Equal(0f, GameController.instance.music.volume);
		Assert.Single(Regex.Matches(console.ToString(), "Unity Ads: video shown"));
	}

	[Fact]
	public void GameWinRaisesTheLevelInLevelModeOnlyAndNoAdAfterRemoveAds()
	{
		string screen = Run("play", "click GameController.OnGameWin");
		Assert.Contains("winPanel shown", screen);
		Assert.Contains("sound: gameWin", screen);
		Assert.Contains("level: LEVEL 02", screen);
		Assert.Contains("level: LEVEL 02", Run("set SaveManager.state.playMode 1", "play", "click GameController.OnGameWin"));
		Run("set SaveManager.state.removeAds true", "play", "click GameController.OnGameWin");
		Assert.Equal(2, Regex.Matches(console.ToString(), "Unity Ads: video shown").Count);
	}

	[Fact]
	public void SpawnerLaysPooledPiecesAndRandomizesEachReusedOne()
	{
		Run("play", "wait 0.1");
		Assert.Equal(new float[] { 18, 28, 38, 48, 58 }, Pieces("Environment"));
		// Zeroing the first obstacle's position and the first prop's scale lets the checks below
		// show that reuse randomizes them again.
		Active<Obstacle>()[0].transform.localPosition = default;
		Active<RandomizeObj>()[0].transform.localScale = default;
		// Five pieces are laid and the pool holds 8, so the fourth extra call is the ninth and
		// reuses the first clone. Its z goes from 18 to 98, while the others read 28 to 88.
		Run("click EnvironmentSpawner.SpawnEnvironment", "click EnvironmentSpawner.SpawnEnvironment", "click EnvironmentSpawner.SpawnEnvironment", "click EnvironmentSpawner.SpawnEnvironment");
		Assert.Equal(new float[] { 98, 28, 38, 48, 58, 68, 78, 88 }, Pieces("Environment"));
		Assert.All(Active<Obstacle>(), o => Assert.Equal(1.5f, Math.Abs(o.transform.localPosition.x)));
		Assert.All(Active<RandomizeObj>(), p => Assert.InRange(p.transform.localScale.z, 1f, 1.5f));
		Run("click EnvironmentSpawner.SpawnEnvironmentWin", "click EnvironmentSpawner.SpawnEnvironmentWin", "click EnvironmentSpawner.SpawnEnvironmentWin");
		// The win pool holds one copy, so however often it is spawned only one win piece exists.
		Assert.Equal(new float[] { 108 }, Pieces("EnvironmentWin"));
		Assert.Equal(new float[] { 118, 128 }, Pieces("EnvironmentEmpty"));
	}

	[Fact]
	public void AnalyticsCountsEventsOnTheBoard()
	{
		Run("wait 0.1");
		Assert.Equal(1, board.scores["AppStartedAndroid"]);
		Assert.Equal(1, board.scores["AppOpen1"]);
		Run("click AdManager.ShowInterstitialAd", "wait 0.1");
		Assert.Equal(1, board.scores["ShowInterstitialAd"]);
		// 300 s is 18000 frames; the five-minute event is expected once, and the ten-minute one
		// only after the second wait.
		Run("click AdManager.ShowInterstitialAd", "wait 300");
		Assert.Equal(2, board.scores["ShowInterstitialAd"]);
		Assert.Equal(1, board.scores["Mins5"]);
		Assert.False(board.scores.ContainsKey("Mins10"));
		Run("wait 300");
		Assert.Equal(1, board.scores["Mins5"]);
		Assert.Equal(1, board.scores["Mins10"]);
	}

	[Fact]
	public void AdsShowThroughUnityAdsWhenReadyElseThroughAdMob()
	{
		Run("wait 0.1", "click AdManager.LifeAd", "click AdManager.ShowInterstitialAd");
		// With loaded false, Advertisement.IsReady answers false, so AdManager is expected to fall
		// back to AdMob.
		Advertisement.loaded = false;
		var interstitial = GoogleAd.instance.interstitialBasedAd;
		Run("click AdManager.LifeAd", "click AdManager.ShowInterstitialAd", "wait 0.1");
		Assert.Equal("Unity Ads: rewardedVideo shown\nUnity Ads: video shown\nAdMob: reward ad YOUR_ADMOB_REWARD_ANDROID_UNIT_ID shown\nAdMob: interstitial YOUR_ADMOB_INTERSTITIAL_ANDROID_UNIT_ID shown\n",
			string.Concat(console.ToString().Split('\n').Where(l => l.Contains(" shown")).Select(l => l + "\n")));
		Assert.NotSame(interstitial, GoogleAd.instance.interstitialBasedAd);
		Assert.True(GoogleAd.instance.IsInterstitialAdLoaded());
		Assert.True(GoogleAd.instance.IsRewardAdLoaded());
	}

	[Fact]
	public void ShopGrantsOnlyPaidPurchasesAndRestoresOnApplePlatformsOnly()
	{
		Assert.Contains("iap shown", Run("wait 0.1", "click IAPManager.OnClickIap"));
		string screen = Run("click IAPManager.OnClickHome");
		Assert.DoesNotContain("iap shown", screen);
		Assert.Contains("sound: buttonClick", screen);
		string[] buys = { "click IAPManager.BuyVip", "click IAPManager.BuyRemoveAds", "click IAPManager.BuyPlane11", "click IAPManager.BuyPlane12" };
		Run(buys);
		Assert.Equal(4, Regex.Matches(console.ToString(), "PurchaseFailureReason: PaymentDeclined").Count);
		Assert.False(PlayerPrefs.HasKey("system"));
		Store.current.acceptsPayment = true;
		Assert.DoesNotContain("iap shown", Run("click IAPManager.OnClickIap", "click IAPManager.BuyVip"));
		Run(buys.Skip(1).Append("wait 0.1").ToArray());
		var saved = PlayerPrefs.GetString("system").Deserialize<SaveState>();
		Assert.True(saved.vipPlanesBought && saved.removeAds && saved.plane11Bought && saved.plane12Bought);
		Assert.All(new[] { "BoughtVIP", "BoughtRemoveAds", "BoughtPlane11", "BoughtPlane12" }, e => Assert.Equal(1, board.scores[e]));
		Run("click Purchaser.RestorePurchases");
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", console.ToString());
		// Engine.Reset sets the platform back to Android for the next test.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Run("click Purchaser.RestorePurchases");
		Assert.Contains("RestorePurchases continuing: True", console.ToString());
	}
}
