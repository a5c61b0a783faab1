/*
 * Drives the game end to end through its screens. Each test starts from the constructor's reset,
 * builds the scene with Launch, presses buttons by name with Tap and lets game time pass with
 * Play.Run. It then checks the screen, money, saved prefs and battle state. Calling Launch again
 * inside a test shows what survives a restart. Tests run one at a time because they share static
 * state: PlayerPrefs, the ad settings, the scene objects and MainManager.Instance.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job through the scene that the start builds, with the start's taps and frames.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance per test, so every test starts with no saved progress, normal
    /// time, ads on and reward1 at rate 1.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        GBNHZinit.adsEnabled = true;
        GBNHZinit.rates["reward1"] = 1;
        GBNHZinit.whitelist.Clear();
    }

    static MainManager Launch()
    {
        Scene.Load();
        Play.Run(0.1f);
        return MainManager.Instance;
    }

    /// <summary>
    /// A false result from Play.Tap fails the test with the tapped line as the message.
    /// </summary>
    static void Tap(params string[] lines)
    {
        foreach (string line in lines)
            Assert.True(Play.Tap(line), line);
    }

    /// <summary>
    /// The "(Clone)" suffix is stripped, so "screenMM(Clone)" reads "screenMM".
    /// </summary>
    static string Screen { get { return MainManager.Instance.currentScreen.name.Replace("(Clone)", ""); } }
    static T On<T>() { return MainManager.Instance.currentScreen.GetComponent<T>(); }
    static AFCharacterData[] Owned { get { return AFConfigData.config.ownedCharacters; } }
    static int Money { get { return MainManager.Instance.money; } }

    static void ToDifficulty()
    {
        Launch();
        Tap("StartGame", "AcceptFighter", "ToSelectLocation", "ToDifficulty");
    }

    static void PunchUntilTheRoundOrBattleEnds()
    {
        // Stops at the first of these: 20 punches, leaving the battle screen, or a new round. A
        // stuck fight then fails a later assert instead of looping forever; these taps are not
        // asserted.
        int round = MainManager.Instance.currentRound;
        for (int i = 0; i < 20 && Screen == "screenBattleGUI" && MainManager.Instance.currentRound == round; i++)
            Play.Tap("Punch");
    }

    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // The summed per-axis difference must be under 0.001, since a lerp seldom lands exactly;
        // the actual vector is the failure message.
        Assert.True(Math.Abs(expected.x - actual.x) + Math.Abs(expected.y - actual.y) + Math.Abs(expected.z - actual.z) < 1e-3, actual.ToString());
    }

    static MoneySetup M(string name, int value) { return new MoneySetup { name = name, value = value }; }

    [Fact]
    public void MoneySetupIsReadByNameAndAMissingNameThrowsAfterTheOnesBefore()
    {
        MainManager mm = Launch();
        Assert.Equal(new[] { 200, 50, 50, 10, 1000 }, new[] { mm.winBase, mm.winForLevel, mm.loseBase, mm.loseForLevel, mm.amazonMoney });

        // Array order does not matter; of the two winBase entries the first, 1, is kept.
        mm.ParseMoneySetup(new[] { M("amazonMoney", 5), M("loseForLevel", 4), M("loseBase", 3), M("winForLevel", 2), M("winBase", 1), M("winBase", 9) });
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, new[] { mm.winBase, mm.winForLevel, mm.loseBase, mm.loseForLevel, mm.amazonMoney });

        // loseBase is missing, so parsing throws after setting winBase 7 and winForLevel 8;
        // loseForLevel 6 is never applied, and the other fields keep 3, 4 and 5.
        Assert.Throws<InvalidOperationException>(() => mm.ParseMoneySetup(new[] { M("winBase", 7), M("winForLevel", 8), M("loseForLevel", 6) }));
        Assert.Equal(new[] { 7, 8, 3, 4, 5 }, new[] { mm.winBase, mm.winForLevel, mm.loseBase, mm.loseForLevel, mm.amazonMoney });
    }

    [Fact]
    public void OwnedFighterKeepsItsUpgradedStatsAtTheNextLaunch()
    {
        Launch();
        // NextFighter takes fighter 1 at the first pick, CheatMoney pays, and UpgradeStat 1 raises
        // Health from 1 to 2.
        Tap("StartGame", "NextFighter", "AcceptFighter", "CheatMoney", "OnTabStatsClick", "UpgradeStat 1");
        AFStats upgraded = Owned[1].myStats;
        Assert.Equal(2, upgraded.Health);

        Launch();
        // Fighter 0 was never owned, so it stays null. Fighter 1 reloads all eight stats, while
        // the config's own fighter 1 keeps Health 1.
        Assert.Null(Owned[0]);
        Assert.Equal(Enumerable.Range(0, 8).Select(i => upgraded[i]), Enumerable.Range(0, 8).Select(i => Owned[1].myStats[i]));
        Assert.Equal(1, AFConfigData.config.characters[1].myStats.Health);

        AFStats maxed = new AFStats();
        for (int i = 0; i < 8; i++) maxed[i] = 10;
        // A round trip through int keeps BreathBreaker at 10 when all eight stats are 10.
        Assert.Equal(10, ((AFStats)(int)maxed).BreathBreaker);
    }

    [Fact]
    public void LaunchShowsTheMainMenuWithTheSavedMoney()
    {
        PlayerPrefs.SetInt("Money", 123);
        MainManager mm = Launch();
        Assert.Equal("screenMM", Screen);
        Assert.Equal(123, mm.money);
        Assert.True(SoundManager.Instance.musicMenu.isPlaying);
        // The camera starts on posMM, and only the first of the three location objects is shown.
        Assert.Equal(mm.posMM.position, mm.mainCamera.position);
        Assert.Equal(new[] { true, false, false }, LocationsManager.Instance.locationObjects.Select(o => o.activeSelf));
    }

    [Fact]
    public void StartGameShowsTheFirstLaunchPickOnlyWhenThereIsAChoiceToMake()
    {
        Launch();
        Tap("StartGame");
        Assert.Equal("screenFirst", Screen);

        // With the pick made and fighter 2's stats saved, StartGame skips the pick and selects
        // fighter 2.
        PlayerPrefs.SetInt("FirstFighterSelected", 1);
        PlayerPrefs.SetInt("Fighter_2_stats", 0);
        Launch();
        Tap("StartGame");
        Assert.Equal("screenFighters", Screen);
        Assert.Equal(2, FightersManager.Instance.selectedFighter);

        PlayerPrefs.DeleteAll();
        Launch();
        // With only fighter 0 playable there is no choice, so it is owned without the pick screen.
        foreach (AFCharacterData c in AFConfigData.config.characters.Skip(1)) c.isPlayable = false;
        Tap("StartGame");
        Assert.Equal("screenFighters", Screen);
        Assert.NotNull(Owned[0]);

        PlayerPrefs.DeleteAll();
        Launch();
        // With zeroCostIsFirstSelected on and fighter 3 free, the pick is skipped; fighter 0 is
        // selected and owned, and FirstFighterSelected is saved.
        AFConfigData.config.zeroCostIsFirstSelected = true;
        AFConfigData.config.characters[3].price = 0;
        Tap("StartGame");
        Assert.Equal(0, FightersManager.Instance.selectedFighter);
        Assert.Equal("screenFighters", Screen);
        Assert.NotNull(Owned[0]);
        Assert.Equal(1, PlayerPrefs.GetInt("FirstFighterSelected"));
    }

    [Fact]
    public void FirstLaunchBrowsesThroughItsBlinkerAndAcceptsTheFighterShown()
    {
        Launch();
        // PrevFighter wraps from 0 to the last fighter, Shadow; two NextFighter taps go last → 0 →
        // 1, Striker.
        Tap("StartGame", "PrevFighter");
        Text name = On<ScreenFirstLaunch>().fighterName.GetComponent<Text>();
        Assert.Equal("Shadow", name.text);
        Tap("NextFighter", "NextFighter");
        Assert.Equal("Striker", name.text);
        Assert.Equal(1, MenuFighters.Instance.currentFighter);

        Tap("AcceptFighter");
        Assert.Equal("screenFighters", Screen);
        Assert.Equal(1, FightersManager.Instance.selectedFighter);
        Assert.NotNull(Owned[1]);
        Assert.Equal(1, PlayerPrefs.GetInt("FirstChoise"));
        Assert.True(PlayerPrefs.HasKey("Fighter_1_stats"));
    }

    [Fact]
    public void HiringNeedsTheMoneyAndSelectsTheHiredFighter()
    {
        Launch();
        // PrevFighter wraps from 0 to 2; two NextFighter taps go 2 → 0 → 1, an unowned fighter
        // costing 1500.
        Tap("StartGame", "AcceptFighter", "PrevFighter");
        Assert.Equal(2, FightersManager.Instance.displayedFighter);
        Tap("NextFighter", "NextFighter");
        ScreenFighterSelect screen = On<ScreenFighterSelect>();
        Assert.Equal("1500", screen.txtCostFighter.text);
        Assert.True(screen.groupHireFighter.activeSelf);

        Tap("OnHireBtnPress");
        Assert.True(screen.noMoneyPanel.activeSelf);
        Assert.Null(Owned[1]);
        Assert.Equal(0, FightersManager.Instance.selectedFighter);

        // CheatMoney brings money from 0 to 5000, and the hire leaves 5000 − 1500 = 3500.
        Tap("CheatMoney", "OnHireBtnPress");
        Assert.Equal(3500, Money);
        Assert.NotNull(Owned[1]);
        Assert.Equal(1, FightersManager.Instance.selectedFighter);

        Tap("PrevFighter", "SelectDisplayedFighter");
        Assert.Equal(0, FightersManager.Instance.selectedFighter);
        Assert.True(screen.fighterSelected.activeSelf);
        Assert.Equal(0, MenuFighters.Instance.currentFighter);
    }

    [Fact]
    public void AnUpgradeCostsItsLevelsPriceAndStopsAtMax()
    {
        Launch();
        Tap("StartGame", "AcceptFighter", "CheatMoney", "OnTabStatsClick");
        OneStatView health = On<ScreenFighterSelect>().customizableStats.statsArray[1];
        Assert.Equal("120", health.cost.text);

        // Health at level 1 costs 120, so 4880 is left, and level 2 costs 180.
        Tap("UpgradeStat 1");
        Assert.Equal(4880, Money);
        Assert.Equal("180", health.cost.text);
        Assert.Equal((int)Owned[0].myStats, PlayerPrefs.GetInt("Fighter_0_stats"));

        // Setting Health to 9 directly needs OnTabStatsClick to refresh the view. The last level
        // costs 4880 − 3880 = 1000; at 10 the cost reads MAX and more taps change nothing.
        Owned[0].myStats[1] = 9;
        Tap("OnTabStatsClick", "UpgradeStat 1");
        Assert.Equal(3880, Money);
        Assert.Equal("MAX", health.cost.text);
        Tap("UpgradeStat 1");
        Assert.Equal(3880, Money);
        Assert.Equal(10, Owned[0].myStats.Health);
    }

    [Fact]
    public void SkinsWrapAroundAndABoughtSkinStaysChosen()
    {
        Launch();
        // PrevSkin wraps from skin 0 to the last, Brawler Gold; two NextSkin taps then reach skin
        // 1, which is not owned.
        Tap("StartGame", "AcceptFighter", "OnTabSkinsClick", "PrevSkin");
        ScreenFighterSelect screen = On<ScreenFighterSelect>();
        Assert.Equal("Brawler Gold", screen.skinName.text);
        Tap("NextSkin", "NextSkin");
        Assert.Equal(1, FightersManager.Instance.displayedSkin);
        Assert.True(screen.groupBuySkin.activeSelf);

        Tap("OnBuySkinBtnPress");
        Assert.Equal(0, PlayerPrefs.GetInt("OwnedSkinFor_0_N_1"));
        // Skin 1 costs 5000 − 4700 = 300, and buying it also selects and saves it.
        Tap("CheatMoney", "OnBuySkinBtnPress");
        Assert.Equal(4700, Money);
        Assert.True(screen.skinSelected.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedSkinFor_0"));

        // Switching tabs shows the selected skin again, Brawler Red.
        Tap("OnTabFightersClick", "OnTabSkinsClick");
        Assert.Equal("Brawler Red", screen.skinName.text);
    }

    [Fact]
    public void BackToTheMenuAndOnToLocationsWithTheChosenSkin()
    {
        // Preset prefs: fighter 0 has saved stats, the first pick is done and skin 2 is chosen for
        // fighter 0.
        PlayerPrefs.SetInt("Fighter_0_stats", 0);
        PlayerPrefs.SetInt("FirstFighterSelected", 1);
        PlayerPrefs.SetInt("SelectedSkinFor_0", 2);
        MainManager mm = Launch();
        Tap("StartGame", "BackToMM");
        Assert.Equal("screenMM", Screen);
        Assert.Equal(-1, MenuFighters.Instance.currentFighter);

        Tap("StartGame", "ToSelectLocation");
        Assert.Equal("screenLocations", Screen);
        // Going to the locations copies the saved fighter and skin into idFighterP1 and idSkinP1.
        Assert.Equal(2, mm.idSkinP1);
        Assert.Equal(0, mm.idFighterP1);
    }

    [Fact]
    public void LocationsBrowseThroughTheBlinkerAndABoughtOneCanBeFought()
    {
        Launch();
        Tap("StartGame", "AcceptFighter", "ToSelectLocation");
        ScreenLocations screen = On<ScreenLocations>();
        Assert.False(screen.btnPrev.activeSelf);

        Tap("NextLocation");
        Assert.Equal("Temple", screen.locationName.text);
        Assert.True(screen.locationUnavailable.activeSelf);
        Assert.False(screen.btnFight.activeSelf);
        Assert.True(LocationsManager.Instance.locationObjects[1].activeSelf);

        Tap("BuyLocation");
        Assert.True(screen.noMoneyPanel.activeSelf);
        Assert.False(LocationsManager.Instance.ownedLocations[1]);

        // Temple costs 5000 − 4200 = 800; once bought it is selected, saved and can be fought.
        Tap("CheatMoney", "BuyLocation");
        Assert.Equal(4200, Money);
        Assert.True(screen.btnFight.activeSelf);
        Assert.Equal(1, LocationsManager.Instance.selectedLocation);
        Assert.Equal(1, PlayerPrefs.GetInt("OwnedLocation_1"));

        Tap("BackToFighters");
        Assert.Equal("screenFighters", Screen);
    }

    [Fact]
    public void DifficultyRollsAnotherOpponentAndStartsOnlyOpenLevels()
    {
        ToDifficulty();
        Assert.Equal("screenDifficulty", Screen);
        MainManager mm = MainManager.Instance;
        // The opponent rolled here is not fighter 0, the player's fighter.
        Assert.NotEqual(0, mm.idFighterAI);
        Assert.Equal(AFConfigData.config.characters[mm.idFighterAI].myName, On<ScreenDifficulty>().opponentName.text);

        // MaxDifficulty defaults to 1, so level 2 is refused and the screen stays.
        Tap("SelectDifficulty 2");
        Assert.Equal("screenDifficulty", Screen);
        Tap("SelectDifficulty 1");
        Assert.Equal("screenBattleGUI", Screen);
        Assert.Equal(1, mm.battleDifficulty);
    }

    [Fact]
    public void TheNoMoneyOfferFollowsTheAdSettingsAndARewardPaysTheAdCoins()
    {
        Launch();
        Tap("StartGame", "AcceptFighter", "NextFighter");
        GameObject panel = On<ScreenFighterSelect>().noMoneyPanel;

        // A failed hire opens the panel only with ads enabled and a nonzero reward1 rate.
        GBNHZinit.adsEnabled = false;
        Tap("OnHireBtnPress");
        Assert.False(panel.activeSelf);
        GBNHZinit.adsEnabled = true;
        GBNHZinit.rates["reward1"] = 0;
        Tap("OnHireBtnPress");
        Assert.False(panel.activeSelf);
        GBNHZinit.rates["reward1"] = 1;
        Tap("OnHireBtnPress");
        Assert.True(panel.activeSelf);
        // With an empty whitelist the reward button is hidden; GetReward pays the 100 coins set
        // for reward1.
        Assert.False(panel.GetComponent<NoMoneyConfig>().buttonReward.activeSelf);

        Tap("GetReward");
        Assert.Equal(100, Money);

        GBNHZinit.whitelist.Add("reward2");
        Tap("ToSelectLocation", "NextLocation", "BuyLocation");
        Assert.True(On<ScreenLocations>().noMoneyPanel.GetComponent<NoMoneyConfig>().buttonReward.activeSelf);
    }

    [Fact]
    public void CheatsAddMoneyAndResetWipesProgressAndReloadsTheScene()
    {
        MainManager old = Launch();
        Tap("StartGame", "AcceptFighter", "CheatMoney");
        Assert.Equal(5000, PlayerPrefs.GetInt("Money"));

        Tap("CheatReset");
        // CheatReset reloads the scene and destroys the old MainManager, so it converts to false.
        // The new one starts with 0 coins, no owned fighter and the first pick again.
        Assert.False(old);
        Assert.Equal("screenMM", Screen);
        Assert.Equal(0, Money);
        Assert.Null(Owned[0]);
        Tap("StartGame");
        Assert.Equal("screenFirst", Screen);
    }

    [Fact]
    public void TheCameraSnapsAtOnceOrLerpsOntoThePoseWithinASecond()
    {
        MainManager mm = Launch();
        mm.CamMoveToLocations();
        Assert.Equal(mm.posLocations.position, mm.mainCamera.position);

        mm.CamMoveToSelectFighter2();
        Play.Run(0.3f);
        // After 0.3 s the fighter-2 lerp has not arrived. A new move retargets it, and 1.02 s
        // later the camera is within 0.001 of fighter 3's pose.
        Assert.NotEqual(mm.posSelectFighter_2.position, mm.mainCamera.position);
        mm.CamMoveToSelectFighter3();
        Play.Run(1.02f);
        AssertNear(mm.posSelectFighter_3.position, mm.mainCamera.position);

        // Of two moves in a row, the later one, to the difficulty pose, decides where the camera
        // ends.
        mm.CamMoveToSelectFighter1();
        mm.CamMoveToDifficulty();
        Play.Run(1);
        Assert.Equal(mm.posDifficulty.position, mm.mainCamera.position);
    }

    [Fact]
    public void ABattleHasAnIntroATutorialOnceAndBestOfThreeRounds()
    {
        ToDifficulty();
        Tap("SelectDifficulty 1");
        BattleManager battle = BattleManager.Instance;
        // After 1 s the tutorial is shown and timeScale 0 freezes the fight, so 5 more seconds
        // leave the player's health at 12.
        Assert.True(Camera.main.GetComponent<CameraIntro>().enabled);
        Play.Run(1);
        Assert.True(battle.tutorial.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Play.Run(5);
        Assert.Equal("12", ResourcesManager.Instance.healthP1.text);

        Tap("NextStage", "NextStage", "NextStage");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Camera.main.GetComponent<PlayerFollow>().enabled);
        // Punching wins round 1, then up to 20 s without input lets the AI win round 2, so round 3
        // decides the battle.
        PunchUntilTheRoundOrBattleEnds();
        Assert.Equal(2, MainManager.Instance.currentRound);
        Assert.True(battle.winsP1[0].IsWin());

        for (int i = 0; i < 200 && MainManager.Instance.currentRound == 2; i++)
            Play.Run(0.1f);
        Assert.Equal(3, MainManager.Instance.currentRound);
        Assert.True(battle.winsAI[0].IsWin());
        Assert.False(battle.winsAI[1].IsWin());

        PunchUntilTheRoundOrBattleEnds();
        Play.Run(1);
        Assert.Equal("screenAfterFight", Screen);
        Assert.True(MainManager.Instance.playerWonBattle);

        Tap("Replay");
        Play.Run(1);
        Assert.False(BattleManager.Instance.tutorial.activeSelf);
        Assert.True(ResourcesManager.Instance.isFighting);
    }

    [Fact]
    public void PauseFreezesTheFightAndReplayOrMenuLeaveIt()
    {
        PlayerPrefs.SetInt("NeedTutorial", 0);
        ToDifficulty();
        Tap("SelectDifficulty 1");
        Play.Run(1);
        Tap("SetPause true");
        string health = ResourcesManager.Instance.healthP1.text;
        Play.Run(5);
        Assert.Equal(health, ResourcesManager.Instance.healthP1.text);
        Tap("SetPause false");
        Assert.Equal(1, Time.timeScale);

        PunchUntilTheRoundOrBattleEnds();
        BattleP1 oldPlayer = BattleP1.Instance;
        // Replay from pause restores timeScale 1 and round 1, with a new BattleP1 and cleared
        // wins.
        Tap("SetPause true", "Replay");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, MainManager.Instance.currentRound);
        Assert.False(oldPlayer);
        Assert.True(BattleP1.Instance);
        Assert.False(BattleManager.Instance.winsP1[0].IsWin());

        Tap("SetPause true", "ToMenu");
        Assert.Equal("screenFighters", Screen);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CoinsFollowTheResultAndLevelAndATopWinOpensTheNextLevel()
    {
        PlayerPrefs.SetInt("NeedTutorial", 0);
        ToDifficulty();
        Tap("SelectDifficulty 1");
        Play.Run(1);
        for (int round = 0; round < 3; round++)
            PunchUntilTheRoundOrBattleEnds();
        Play.Run(1);
        // A level 1 win pays winBase 200 + winForLevel 50 × 1 = 250 and opens level 2.
        Assert.Equal("+250", On<ScreenAfterFight>().coins.text);
        Assert.Equal(250, Money);
        Assert.Equal(2, PlayerPrefs.GetInt("MaxDifficulty"));
        Assert.True(SoundManager.Instance.clipWin.isPlaying);

        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // The analytics event is only written to the console, so stdout is captured to find it.
        Tap("StartFluryMoreGames");
        Console.SetOut(stdout);
        Assert.Contains("Tap More Games WW", log.ToString());

        Tap("ToMenu", "ToSelectLocation", "ToDifficulty", "SelectDifficulty 2");
        int enemyHealth = AFConfigData.config.characters[MainManager.Instance.idFighterAI].myStats.Health + 1;
        Assert.Equal((10 + 2 * enemyHealth).ToString(), ResourcesManager.Instance.healthAI.text);
        // With no input the AI wins. A level 2 loss pays loseBase 50 + loseForLevel 10 × 2 = 70,
        // taking money from 250 to 320, and MaxDifficulty stays 2.
        Play.Run(30);
        Assert.Equal("screenAfterFight", Screen);
        Assert.False(MainManager.Instance.playerWonBattle);
        Assert.Equal(320, Money);
        Assert.Equal(2, PlayerPrefs.GetInt("MaxDifficulty"));
        Assert.True(SoundManager.Instance.clipLose.isPlaying);
    }

    [Fact]
    public void TheStanceSetsTheCameraHeightFromThePlayersFighter()
    {
        PlayerPrefs.SetInt("NeedTutorial", 0);
        ToDifficulty();
        Tap("SelectDifficulty 1");
        Play.Run(1);
        PlayerFollow follow = Camera.main.GetComponent<PlayerFollow>();

        // Stance 0 gives a follow height of 0.6 and a camera y of about 2.1, stance 2 gives −0.4,
        // and stance 1 gives 0.
        Tap("SetStance 0");
        Assert.Equal(0.6f, follow.heightOffset);
        Assert.Equal(2.1f, MainManager.Instance.mainCamera.position.y, 1);
        Tap("SetStance 2");
        Assert.Equal(-0.4f, follow.heightOffset);
        Tap("SetStance 1");
        Assert.Equal(0f, follow.heightOffset);
    }
}
