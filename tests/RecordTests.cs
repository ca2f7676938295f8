/*
 * Tests how Level1 play is turned into saved records in ObscuredPrefs: big coins per level, gold,
 * ball unlocks, the effects of a win or a loss, the prefs file, leaderboard reports and ads.
 * StartLevel loads the level and starts the game, and Collect fakes a coin pickup. Most tests play
 * several rounds with freshSave false so records carry over between rounds.
 */
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TELVEREN.Foundation;
using TELVEREN.Game;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class RecordTests
{
    /// <summary>
    /// freshSave false keeps the prefs of the earlier round in the same test, so records build up
    /// across rounds.
    /// </summary>
    static void StartLevel(bool freshSave = true)
    {
        if (freshSave)
            Play.FreshSave();
        Play.Load("Level1");
        GameLevel.I.StartGame();
    }

    static void Collect(int coin)
    {
        // Fakes a pickup by sending OnTriggerEnter with the ball's collider straight to the coin,
        // so no physics step is needed.
        Scenes.BigCoins[coin].gameObject.SendMessage("OnTriggerEnter", GameLevel.BallCollider);
    }

    [Fact]
    public void BigCoinsCountedOnceAndRecordedOnWin()
    {
        StartLevel();
        Collect(0);
        Collect(2);
        Assert.False(Scenes.BigCoins[0].gameObject.activeSelf);
        // A second add of the same index only logs, and the cache keeps a single 0.
        Assert.Contains("Coin index cache already contains 0.", Play.Output(() => PlayerProperties.AddToBigCoinCache(0)));
        Assert.Equal(new[] { 0, 2 }, PlayerProperties.CoinIdxCache);
        // The level record has one character per big coin, and it stays unchanged until the game
        // is won.
        Assert.Equal("000", PlayerProperties.GetBigCoinRecord(1));
        GameLevel.I.EndGame(true);
        // The win writes coins 0 and 2 as "101" and adds both to the total.
        Assert.Equal("101", PlayerProperties.GetBigCoinRecord(1));
        Assert.Equal(2, ObscuredPrefs.GetInt(SaveData.TOTAL_BIGCOIN_KEY));

        // A lost round records nothing, so coin 1 is not saved.
        StartLevel(false);
        Collect(1);
        GameLevel.I.EndGame(false);
        Assert.Equal("101", PlayerProperties.GetBigCoinRecord(1));
        Assert.Equal(2, ObscuredPrefs.GetInt(SaveData.TOTAL_BIGCOIN_KEY));

        // The new win sets coin 1, while coin 2 from the first win is kept, giving "111"; the
        // total rises by 1 because coin 0 was already counted.
        StartLevel(false);
        Collect(0);
        Collect(1);
        GameLevel.I.EndGame(true);
        Assert.Equal("111", PlayerProperties.GetBigCoinRecord(1));
        Assert.Equal(3, ObscuredPrefs.GetInt(SaveData.TOTAL_BIGCOIN_KEY));
    }

    [Fact]
    public void GoldRecordedWithBaseGoldMultiplierAndHighscore()
    {
        StartLevel();
        // Both amounts reach the gold total, but the highscore afterwards is 10, so only the
        // amount passed with true counted toward it.
        PlayerProperties.AddToGoldCache(10, true);
        PlayerProperties.AddToGoldCache(4, false);
        GameLevel.I.EndGame(true);
        // Gold total is 10 + 4 from the round plus 5 added on the win.
        Assert.Equal(14 + 5, ObscuredPrefs.GetInt(SaveData.GOLD_KEY));
        Assert.Equal(10, ObscuredPrefs.GetInt(SaveData.GOLD_HIGHSCORE_KEY(1)));

        ObscuredPrefs.SetInt(SaveData.INCOME_MULTIPLIER, 2);
        StartLevel(false);
        PlayerProperties.AddToGoldCache(8, true);
        GameLevel.I.EndGame(true);
        // With multiplier 2 the round's 8 and the 5 are both doubled: 19 + 13 * 2 = 45. The
        // highscore stays 10 because 8 is lower.
        Assert.Equal(19 + (8 + 5) * 2, ObscuredPrefs.GetInt(SaveData.GOLD_KEY));
        Assert.Equal(10, ObscuredPrefs.GetInt(SaveData.GOLD_HIGHSCORE_KEY(1)));

        // Spending 46 of 45 is refused with a log and leaves the balance untouched; spending
        // exactly 45 brings it to 0.
        Assert.Contains("Error: Insufficient gold for player to spend.", Play.Output(() => PlayerProperties.SpendGold(46)));
        Assert.Equal(45, ObscuredPrefs.GetInt(SaveData.GOLD_KEY));
        PlayerProperties.SpendGold(45);
        Assert.Equal(0, ObscuredPrefs.GetInt(SaveData.GOLD_KEY));
    }

    [Fact]
    public void BallUnlocksAndCurrentBall()
    {
        Play.FreshSave();
        Assert.Equal(PlayerProperties.DEFAULT_BALL_ID, SaveData.GetCurrentBallID());
        Assert.True(PlayerProperties.IsBallPurchased("default"));
        Assert.False(PlayerProperties.IsBallPurchased("golden"));
        Assert.False(PlayerProperties.IsBallPurchased("flame"));
        // "golden" becomes available from 3 total big coins, and "flame" from its own ball key.
        ObscuredPrefs.SetInt(SaveData.TOTAL_BIGCOIN_KEY, 3);
        ObscuredPrefs.SetInt(SaveData.BALL_KEY("flame"), 1);
        Assert.True(PlayerProperties.IsBallPurchased("golden"));
        Assert.True(PlayerProperties.IsBallPurchased("flame"));
        SaveData.SetCurrentBallID("flame");
        Assert.Equal("flame", SaveData.GetCurrentBallID());
    }

    [Fact]
    public void WinStopsLevelRecordsAndReportsEarnedAchievements()
    {
        StartLevel();
        Collect(0);
        Collect(1);
        Collect(2);
        PlayerProperties.AddToGoldCache(20, true);
        // Placing the ball halfway to EndZ makes the saved progress 50.
        GameLevel.Ball.position = new Vector3(0, 0.5f, Scenes.EndZ / 2);
        string output = Play.Output(() => GameLevel.I.EndGame(true));
        // A win freezes time, stops the automatic movement, disables control and makes the ball's
        // rigidbody kinematic.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, GameLevel.AutoMove.Speed);
        Assert.False(GameLevel.PlayerControl.enabled);
        Assert.True(GameLevel.BallRigidbody.isKinematic);
        Assert.Equal(50, ObscuredPrefs.GetInt(SaveData.PROGRESS_HIGHSCORE_KEY(1)));
        Assert.Contains("Social: achievement goldd1 at 100%", output);
        Assert.Contains("Social: achievement medall1 at 100%", output);
        // The review_popup counter has no event registered here, so adding to it only logs.
        Assert.Contains("No event registered for counter review_popup.", output);
        // The interstitial counter is not touched during EndGame itself, only once the scene runs
        // on for 0.6 s.
        Assert.DoesNotContain("interstitial_ad", output);
        Assert.Contains("Counter interstitial_ad at", Play.Output(() => Scenes.Play(0.6f)));
        // A second EndGame is refused once the game has ended.
        Assert.Contains("Game has already ended.", Play.Output(() => GameLevel.I.EndGame(false)));

        StartLevel();
        Collect(0);
        PlayerProperties.AddToGoldCache(19, true);
        output = Play.Output(() => GameLevel.I.EndGame(true));
        // One coin and 19 gold earn neither of the two achievements reported above.
        Assert.DoesNotContain("Social: achievement", output);
    }

    [Fact]
    public void LossShrinksBallShowsDeadEffectAndRemoveAdSkipsCounter()
    {
        StartLevel();
        Scenes.Play(0.5f);
        string output = Play.Output(() => { GameLevel.I.EndGame(false); Scenes.Play(1f); });
        // After a loss and a second of play the ball is scaled to zero and the dead effect shows
        // at the ball's z.
        Assert.Equal(Vector3.zero, GameLevel.Ball.localScale);
        Assert.True(GameLevel.DeadEffect.gameObject.activeSelf);
        Assert.Equal(GameLevel.Ball.position.z, GameLevel.DeadEffect.position.z);
        Assert.Equal("000", PlayerProperties.GetBigCoinRecord(1));
        Assert.DoesNotContain("Social: achievement", output);
        Assert.Contains("Counter interstitial_ad at", output);

        // With the remove-ads flag set, a loss no longer touches the interstitial counter.
        ObscuredPrefs.SetInt(SaveData.REMOVE_AD_KEY, 1);
        StartLevel(false);
        output = Play.Output(() => { GameLevel.I.EndGame(false); Scenes.Play(1f); });
        Assert.DoesNotContain("interstitial_ad", output);
    }

    [Fact]
    public void SaveDataSavesOnIntervalFocusLossAndQuitAndWipesAlteredPrefs()
    {
        Play.FreshSave();
        Play.Load("MainMenu");
        string file = Path.Combine(Application.persistentDataPath, "prefs.json");
        ObscuredPrefs.SetInt(SaveData.GOLD_KEY, 7);
        ObscuredPrefs.SetInt(SaveData.TOTAL_BIGCOIN_KEY, 3);
        // Gaining focus does not write the file; losing focus and quitting each do.
        Host.Focus(true);
        Assert.False(File.Exists(file));
        Host.Focus(false);
        Assert.True(File.Exists(file));
        File.Delete(file);
        Host.Quit();
        Assert.True(File.Exists(file));
        File.Delete(file);
        // The periodic save is not written within 179 one-second frames but is written by 181, so
        // changing its interval means changing these counts.
        for (int i = 0; i < 179; ++i)
            Host.Frame(1f);
        Assert.False(File.Exists(file));
        Host.Frame(1f);
        Host.Frame(1f);
        Assert.True(File.Exists(file));

        // Changes the stored gold value 7 to 9000 in the saved text.
        string altered = File.ReadAllText(file).Replace("[\"7\"", "[\"9000\"");
        Play.FreshSave();
        // FreshSave only sets the path, so the folder must be created before writing into it.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "prefs.json"), altered);
        Play.Load("MainMenu");
        Assert.Equal(3, ObscuredPrefs.GetInt(SaveData.TOTAL_BIGCOIN_KEY));
        // The altered file is not taken: gold reads 0 and the big-coin key is no longer present in
        // prefs.
        Assert.Equal(0, ObscuredPrefs.GetInt(SaveData.GOLD_KEY));
        Assert.False(ObscuredPrefs.HasKey(SaveData.TOTAL_BIGCOIN_KEY));
    }

    [Fact]
    public void LeaderboardReporterKeptOnceAndReportsThreeScores()
    {
        Play.FreshSave();
        // These seeded progress, coin and gold records must produce the three scores checked
        // below.
        ObscuredPrefs.SetInt(SaveData.PROGRESS_HIGHSCORE_KEY(1), 50);
        ObscuredPrefs.SetInt(SaveData.PROGRESS_HIGHSCORE_KEY(2), 100);
        ObscuredPrefs.SetString(SaveData.LEVEL_BIGCOIN_KEY(1), "110");
        ObscuredPrefs.SetInt(SaveData.GOLD_HIGHSCORE_KEY(1), 10);
        Play.Load("MainMenu");
        // After a second menu load, no root object of the active scene is named
        // AutoReportLeaderboard.
        Play.Load("MainMenu", 2);
        Assert.DoesNotContain(SceneManager.GetActiveScene().GetRootGameObjects(), go => go.name == "AutoReportLeaderboard");
        // The reports appear within 91 one-second frames.
        string output = Play.Output(() => { for (int i = 0; i < 91; ++i) Host.Frame(1f); });
        Assert.Contains("Social: score 7500 to leaderboard tcpp", output);
        Assert.Contains("Social: score 4000 to leaderboard tmpp", output);
        Assert.Contains("Social: score 2000 to leaderboard tgpp", output);
    }

    [Fact]
    public void AdsShownWhenCounterFiresAndReadinessExplained()
    {
        // Loading the menu initializes StartApp and loads an ad, and each show loads the next one.
        // The "\r" characters are removed so line endings do not affect the match.
        Assert.Contains("StartApp: init\nStartApp: load ad", Play.Output(() => Play.Load("MainMenu")).Replace("\r", ""));
        Assert.Contains("StartApp: show ad\nStartApp: load ad", Play.Output(Play.Root<AdStartAppHelpler>("AdStartAppHelpler").DisplayInters).Replace("\r", ""));

        Play.Load("Level1");
        string output = Play.Output(() =>
        {
            // Three additions to the interstitial counter make it show an ad.
            for (int i = 0; i < 3; ++i)
                CounterEventSystem.AddToCounter(InterstitialAd.EVENT_KEY, 1);
        });
        Assert.Contains("StartApp: show ad\nStartApp: load ad", output.Replace("\r", ""));

        var platform = Application.platform;
        try
        {
            // The first check logs that ads are not initialized, yet initialization has happened
            // by the next line. A later check fails only because the platform is unsupported, and
            // setting it to Android makes the check pass.
            output = Play.Output(() => Assert.False(AdvertisementCommon.IsAdvertisementReady()));
            Assert.Contains("Advertisement is not initialized.", output);
            Assert.True(Advertisement.isInitialized);
            output = Play.Output(() => Assert.False(AdvertisementCommon.IsAdvertisementReady()));
            Assert.Contains("Advertisement is not supported for current platform.", output);
            Application.platform = RuntimePlatform.Android;
            Assert.True(AdvertisementCommon.IsAdvertisementReady());
        }
        finally
        {
            Application.platform = platform;
        }
    }
}
