/*
 * Drives the flow from the main menu through fighter, location and difficulty selection into
 * battles, rounds and the after-fight screen. Only one UI screen exists at a time: each transition
 * destroys currentScreen and instantiates the next prefab under the canvas, then places the menu
 * camera and starts or stops music. The public GoToScreen and GoToProcess do not switch anything
 * themselves. They register one private transition on interBlinker's functionToCall and activate
 * the blinker. Fighter, skin and AI ids, difficulty and round are kept in public fields that the
 * battle transitions read to build fighters, and money is written to PlayerPrefs whenever it
 * changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainManager : MonoBehaviour
{
    /// <summary>
    /// Lazily found and then cached; returns null if no MainManager is in the loaded scene.
    /// </summary>
    private static MainManager _instance = null;
    public static MainManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MainManager>();
            }
            return _instance;
        }
    }

    [Header("CONFIG")]
    public AFConfigData configData;

    [Header("UI")]
    public Transform canvas;
    public GameObject screenMM;
    public GameObject screenFirst;
    public GameObject screenFighters;
    public GameObject screenLocations;
    public GameObject screenDifficulty;
    public GameObject screenBattleGUI;
    public GameObject screenAfterFight;
    public GameObject currentScreen;

    public BlinkerScript interBlinker;

    [Header("Camera")]
    public Transform mainCamera;
    public Transform posMM;
    public Transform posFirstLaunch;
    public Transform posSelectFighter_1;
    public Transform posSelectFighter_2;
    public Transform posSelectFighter_3;
    public Transform posLocations;
    public Transform posDifficulty;
    /// <summary>
    /// Camera blend state: CamLerpToTransform starts or retargets it, Update advances it, and
    /// CamMoveToTransform cancels it.
    /// </summary>
    private bool isLerping;
    private Vector3 lerpStartPos;
    private Quaternion lerpStartRot;
    private Transform lerpTarget;
    private float lerpProgress;

    /// <summary>
    /// Payout factors used by EndBattleMoney; ParseMoneySetup overwrites the inspector values.
    /// </summary>
    [Header("Online Money Setup")]
    public int winBase;
    public int winForLevel;
    public int loseBase;
    public int loseForLevel;
    public int amazonMoney;

    [Header("Game Values")]
    public int battleDifficulty;
    public int currentRound;
    public bool playerWonBattle;
    /// <summary>
    /// Character ids index AFConfigData.config.characters, and skin ids are passed on to
    /// BattleFighters.
    /// </summary>
    public int idFighterP1, idFighterAI, idSkinP1, idSkinAI;

    /// <summary>
    /// Battle-side transitions accepted by GoToProcess, each mapped to exactly one private method.
    /// </summary>
    public enum GameProcess { Replay, GameToMenu, NextRound, EndBattle };

    private void Awake()
    {
        Application.targetFrameRate = 200;
        // OnEnable is invoked by hand here in Awake, so it runs before this object's Start reads
        // AFConfigData.config.
        configData.OnEnable();
    }

	public void ParseMoneySetup(MoneySetup[] source)
	{
		// Each payout is matched by exact name: Enumerable.First throws InvalidOperationException
		// if any of the five names is absent, and with duplicates the earliest entry wins.
		winBase = source.First(p => p.name == "winBase").value;
		winForLevel = source.First(p => p.name == "winForLevel").value;
		loseBase = source.First(p => p.name == "loseBase").value;
		loseForLevel = source.First(p => p.name == "loseForLevel").value;
        amazonMoney = source.First(p => p.name == "amazonMoney").value;
	}

    int _money;
    /// <summary>
    /// Each assignment, including the load in Start and every reward, writes the new total to the
    /// PlayerPrefs key Money; PlayerPrefs.Save is not called here.
    /// </summary>
    public int money
    {
        get { return _money; }
        set
        {
            _money = value;
            PlayerPrefs.SetInt("Money", _money);
        }
    }

    void Start()
    {
        money = PlayerPrefs.GetInt("Money", 0);
        // The menu always opens on location 0, whatever was selected before.
        LocationsManager.Instance.selectedLocation = 0;
        LocationsManager.Instance.displayedLocation = 0;
        LocationsManager.Instance.SwitchToSelected();
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1);
        // The third argument false makes the screen keep its own layout relative to the canvas,
        // not its world position.
        currentScreen = Instantiate(screenMM, canvas, false);
        CamMoveToMM ();
    }

    void Update()
    {
        if (isLerping)
        {
            // Progress grows by elapsed seconds, so a blend lasts about one second and is clamped
            // to exactly 1 on its last frame.
            lerpProgress += Time.deltaTime;
            if (lerpProgress > 1)
            {
                isLerping = false;
                lerpProgress = 1;
            }
            // The blend starts from the camera's current pose each frame, so every frame covers a
            // growing fraction of the remaining gap, and the camera lands on the target when
            // progress hits 1.
            mainCamera.position = Vector3.Lerp(mainCamera.position, lerpTarget.position, lerpProgress);
            mainCamera.rotation = Quaternion.Lerp(mainCamera.rotation, lerpTarget.rotation, lerpProgress);
        }
    }

    public void CamMoveToMM()
    {
        CamMoveToTransform(posMM);
    }
    public void CamMoveToFirstLaunch()
    {
        CamMoveToTransform(posFirstLaunch);
    }
    public void CamMoveToSelectFighter1()
    {
        CamLerpToTransform(posSelectFighter_1);
    }
    public void CamMoveToSelectFighter2()
    {
        CamLerpToTransform(posSelectFighter_2);
    }
    public void CamMoveToSelectFighter3()
    {
        CamLerpToTransform(posSelectFighter_3);
    }
    public void CamMoveToLocations()
    {
        CamMoveToTransform(posLocations);
    }
    public void CamMoveToDifficulty()
    {
        CamMoveToTransform(posDifficulty);
    }

    /// <summary>
    /// Instant placement must clear isLerping, otherwise an unfinished blend would keep pulling the
    /// camera toward its old target in Update.
    /// </summary>
    void CamMoveToTransform(Transform target)
    {
        isLerping = false;
        mainCamera.position = target.position;
        mainCamera.rotation = target.rotation;
    }

    /// <summary>
    /// Only the three fighter-select poses are animated; the other screens snap.
    /// </summary>
    void CamLerpToTransform(Transform target)
    {
        if (isLerping) //retarget if a lerp is already happening
        {
            lerpProgress = 0;
            lerpStartPos = lerpTarget.position;
            lerpStartRot = lerpTarget.rotation;
        }
        else //lerp is not happening, so start one
        {
            isLerping = true;
            lerpProgress = 0;
            lerpStartPos = mainCamera.position;
            lerpStartRot = mainCamera.rotation;
        }
        lerpTarget = target;
    }

    /// <summary>
    /// There are three cases: fighter select directly (a first fighter was already chosen or only
    /// one character is playable), the first-launch screen, or an automatic free first fighter.
    /// </summary>
    private void ToFirstSelect()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1);

        AmazonMoney();

        if (PlayerPrefs.GetInt("FirstFighterSelected", 0) == 1 || AFConfigData.config.characters.Count(c => c.isPlayable) == 1)
        {
            LANRIDORFlurry.Instance.pSetEventStr("Shop");
            ToSelectFighter();
        }
        else if (!AFConfigData.config.zeroCostIsFirstSelected)
        {
            // A first launch where the zero-cost fighter is not auto-selected shows the
            // first-launch screen and its camera pose.
            Destroy(currentScreen);
            currentScreen = Instantiate(screenFirst, canvas, false);
            CamMoveToFirstLaunch();
        }
        else
        {
            List<AFCharacterData> db = AFConfigData.config.characters;

            // There is no break, so the last free playable character wins. If none is free,
            // displayedFighter keeps its previous value.
            for (int i = 0; i < db.Count; i++)
            {
                if (db[i].isPlayable && db[i].price.Equals(0))
                {
                    FightersManager.Instance.displayedFighter = i;
                }
            }

            // The picked fighter becomes both selected and owned, and is stored as FirstChoise;
            // FirstFighterSelected then sends later visits down the first branch.
            int f = FightersManager.Instance.displayedFighter;
            FightersManager.Instance.selectedFighter = f;
            FightersManager.Instance.OwnFighter(f);
            PlayerPrefs.SetInt("FirstChoise", f);
            PlayerPrefs.Save();
            PlayerPrefs.SetInt("FirstFighterSelected", 1);
            Destroy(currentScreen);
            currentScreen = Instantiate(screenFighters, canvas, false);
            LocationsManager.Instance.SwitchToSelected();
            CamMoveToSelectFighter1();
        }
    }

    void ToSelectFighter()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1);
        // Any arrival at fighter select marks the first selection as done.
        PlayerPrefs.SetInt("FirstFighterSelected", 1);
        Destroy(currentScreen);
        currentScreen = Instantiate(screenFighters, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToSelectFighter1();
    }

    void BackToMM()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1);
        Destroy(currentScreen);
        currentScreen = Instantiate(screenMM, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToMM();
        MenuFighters.Instance.HideAll();
    }

    void ToSelectLocation()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1);
        Destroy(currentScreen);
        currentScreen = Instantiate(screenLocations, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToLocations();
        // The player's fighter is fixed when entering location select, so a later change in
        // FightersManager does not affect the fight until this runs again.
        idFighterP1 = FightersManager.Instance.selectedFighter;
        MenuFighters.Instance.HideAll();
    }

    void ToSelectDifficulty()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1);
        Destroy(currentScreen);
        currentScreen = Instantiate(screenDifficulty, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToDifficulty();
        // The AI opponent is chosen on entering difficulty select, after idFighterP1 is set, so
        // MakeNewEnemy can skip the player's pick.
        MakeNewEnemy();
    }

    //changes screen for battle one
    void ToFight()
    {
        // Menu music is stopped before game music starts because PlaySoundIfNotPlaying would not
        // stop it.
        SoundManager.Instance.StopSound(SoundManager.Instance.musicMenu);
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicGame, 0.6f);
        Destroy(currentScreen);
        currentScreen = Instantiate(screenBattleGUI, canvas, false);

        MenuFighters.Instance.HideAll();
        // Every new fight restarts at round 1; ToNextRound increments from here.
        currentRound = 1;
        LANRIDORFlurry.Instance.pSetEventStr("Start Fight "+AFConfigData.config.characters[idFighterP1].myName+ " vs "+AFConfigData.config.characters[idFighterAI].myName);
        LANRIDORFlurry.Instance.pSetEventStr("Start Level " + battleDifficulty);
        SoundManager.Instance.RegisterPlayerAndEnemy(AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI]);
        BattleFighters.Instance.CreatePlayerAndEnemy(
            AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI],
            idSkinP1, idSkinAI
        );
        BattleManager.Instance.StartIntro(AFConfigData.config.characters[idFighterP1].myName, AFConfigData.config.characters[idFighterAI].myName);
        // Fighters are created before the intro and the round resources, and both of those read
        // the fighters' names or stats.
        ResourcesManager.Instance.NewRound(FightersManager.Instance.GetPlayerStats(), FightersManager.Instance.GetEnemyStats());
    }


    void ReplayFight()
    {
        if (BattleP1.Instance != null)
            Destroy(BattleP1.Instance.gameObject);

        if (BattleAI.Instance != null)
            Destroy(BattleAI.Instance.gameObject);

        // Restores normal time, since pausing sets timeScale to 0.
        Time.timeScale = 1;
        Camera.main.GetComponent<CameraIntro>().enabled = false;
        Destroy(currentScreen);
        SoundManager.Instance.StopSound(SoundManager.Instance.musicGame);
        LANRIDORFlurry.Instance.pSetEventStr("Replay Level " + battleDifficulty);

        // Destroy only takes effect at the end of the frame, so the rebuild waits until then to
        // keep the old fighters and screen from overlapping the new ones.
        StartCoroutine(WaitOneFrameForReplay());
    }

    IEnumerator WaitOneFrameForReplay()
    {
        yield return new WaitForEndOfFrame();
        SoundManager.Instance.PlaySound(SoundManager.Instance.musicGame, 1);
        currentScreen = Instantiate(screenBattleGUI, canvas, false);
        currentRound = 1;
        SoundManager.Instance.RegisterPlayerAndEnemy(AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI]);
        BattleFighters.Instance.CreatePlayerAndEnemy(
            AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI],
            idSkinP1, idSkinAI
        );
        BattleManager.Instance.StartIntro(AFConfigData.config.characters[idFighterP1].myName, AFConfigData.config.characters[idFighterAI].myName);
        ResourcesManager.Instance.NewRound(FightersManager.Instance.GetPlayerStats(), FightersManager.Instance.GetEnemyStats());
    }

    void FromGameToMenu()
    {
        if (BattleP1.Instance != null)
            Destroy(BattleP1.Instance.gameObject);

        if (BattleAI.Instance != null)
            Destroy(BattleAI.Instance.gameObject);

        SoundManager.Instance.StopSound(SoundManager.Instance.musicGame);

        // Leaving from a paused battle would otherwise keep the menu frozen at timeScale 0.
        Time.timeScale = 1;
        Camera.main.GetComponent<CameraIntro>().enabled = false;
        LANRIDORFlurry.Instance.pSetEventStr("Shop");
        ToSelectFighter();
    }

    //destroys both fighters, and start next round
    void ToNextRound()
    {
        //need to truly destroy previous fighter (or replace with new one)
        DestroyImmediate(BattleP1.Instance.gameObject);
        DestroyImmediate(BattleAI.Instance.gameObject);

        // The battle screen is kept between rounds; only the fighters and music restart.
        currentRound++;

        SoundManager.Instance.StopSound(SoundManager.Instance.musicGame);
        SoundManager.Instance.PlaySound(SoundManager.Instance.musicGame, 1);
        SoundManager.Instance.RegisterPlayerAndEnemy(AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI]);
        BattleFighters.Instance.CreatePlayerAndEnemy(
            AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI],
            idSkinP1, idSkinAI
        );
        // Later rounds skip the intro that ToFight and replays play.
        BattleManager.Instance.NoIntroStart(AFConfigData.config.characters[idFighterP1].myName, AFConfigData.config.characters[idFighterAI].myName);
        ResourcesManager.Instance.NewRound(FightersManager.Instance.GetPlayerStats(), FightersManager.Instance.GetEnemyStats());
    }

    //changes screen for afterfight one
    void ToEndBattle()
    {
        //need to truly destroy players since opponent can be different depending on player's control
        Destroy(BattleP1.Instance.gameObject);
        Destroy(BattleAI.Instance.gameObject);

        Destroy(currentScreen);
        currentScreen = Instantiate(screenAfterFight, canvas, false);
    }

    /// <summary>
    /// Clears earlier listeners so each blinker activation runs exactly one transition.
    /// </summary>
    public void GoToScreen(GameObject screen)
    {
        interBlinker.functionToCall.RemoveAllListeners();
        if (screen == screenMM)
        {
            interBlinker.functionToCall.AddListener(BackToMM);
        }
        else if (screen == screenFirst)
        {
            interBlinker.functionToCall.AddListener(ToFirstSelect);
        }
        else if (screen == screenFighters)
        {
            interBlinker.functionToCall.AddListener(ToSelectFighter);
        }
        else if (screen == screenLocations)
        {
            interBlinker.functionToCall.AddListener(ToSelectLocation);
        }
        else if (screen == screenDifficulty)
        {
            interBlinker.functionToCall.AddListener(ToSelectDifficulty);
        }
        else if (screen == screenBattleGUI)
        {
            interBlinker.functionToCall.AddListener(ToFight);
        }
        // The blinker is activated even when the screen matches none of the cases, for example
        // screenAfterFight, and then it has no listener.
        interBlinker.gameObject.SetActive(true);
    }

    public void GoToProcess(GameProcess process)
    {
        // GameProcess values outside the four cases leave the blinker with no listener.
        interBlinker.functionToCall.RemoveAllListeners();
        switch (process)
        {
            case GameProcess.Replay:
                interBlinker.functionToCall.AddListener(ReplayFight);
                break;
            case GameProcess.GameToMenu:
                interBlinker.functionToCall.AddListener(FromGameToMenu);
                break;
            case GameProcess.NextRound:
                interBlinker.functionToCall.AddListener(ToNextRound);
                break;
            case GameProcess.EndBattle:
                interBlinker.functionToCall.AddListener(ToEndBattle);
                break;
        }
        interBlinker.gameObject.SetActive(true);
    }

    void MakeNewEnemy()
    {
        List<int> listIds = new List<int>();
        for (int i = 0; i < AFConfigData.config.characters.Count; i++)
        {
            if(i != FightersManager.Instance.selectedFighter
               && AFConfigData.config.characters[i].isOpponentable)
            {
                listIds.Add(i);
            }
        }
        // Sorting by a random key shuffles the candidates. With four characters, the player on id
        // 1 and all opponentable, the enemy is one of 0, 2 or 3. An empty candidate list makes
        // First throw.
        FightersManager.Instance.MakeEnemy(listIds.OrderBy(random => Random.Range(0f, 1f)).First());
    }

    /// <summary>
    /// Returns the player fighter's camera adjustment for Upper or Lower; any other stance gives 0.
    /// </summary>
    public float GetCamHeightForStance(StanceType stance)
    {
        if (stance == StanceType.Upper)
        {
            return AFConfigData.config.characters[idFighterP1].camAdjustmentUpper;
        }
        else if (stance == StanceType.Lower)
        {
            return AFConfigData.config.characters[idFighterP1].camAdjustmentLower;
        }
        else
        {
            return 0;
        }
    }

    public void CheatReset()
    {
        // Wipes all saved progress, including money, MaxDifficulty and the first-fighter flags,
        // before reloading scene 0.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        LANRIDORCloud.Uninit();
        SceneManager.LoadScene(0);
    }

    public void CheatMoney()
    {
        money += 5000;
    }

    public void AmazonMoney()
    {
    }

    //the amount earned at end battle
    public int EndBattleMoney()
    {
        // Example: a win at difficulty 3 with winBase 100 and winForLevel 20 gives 100 + 3 * 20 =
        // 160; a loss uses loseBase and loseForLevel the same way.
        int amount =
            playerWonBattle ? winBase : loseBase;
        amount +=
            playerWonBattle ? (battleDifficulty * winForLevel) : (battleDifficulty * loseForLevel);

        LANRIDORFlurry.Instance.pSetEventStr(playerWonBattle ? "Win Level " + MainManager.Instance.battleDifficulty : "Lose Level " + MainManager.Instance.battleDifficulty);


        if (!playerWonBattle)
        {
            SoundManager.Instance.StopSound(SoundManager.Instance.musicGame);
            SoundManager.Instance.PlaySound(SoundManager.Instance.clipLose, 1);
        }

        //player wins on max difficulty : increase max difficulty and playback specific sound
        if (playerWonBattle && battleDifficulty == PlayerPrefs.GetInt("MaxDifficulty", 1))
        {
            // MaxDifficulty defaults to 1, so a win at 1 stores 2 and a later win at 2 stores 3.
            // Wins below the stored maximum leave it unchanged and keep the game music playing.
            PlayerPrefs.SetInt("MaxDifficulty", 1 + battleDifficulty);
            SoundManager.Instance.StopSound(SoundManager.Instance.musicGame);
            SoundManager.Instance.PlaySound(SoundManager.Instance.clipWin, 1);
        }

        GBNHZshow.Instance.Show("win");

        // The payout is added through the money setter, so it is saved, and the same amount is
        // returned for display.
        money += amount;
        return amount;
    }

    public void GetReward()
    {
        // The cast truncates any fractional part of the reward value.
        RewardMoney((int)GBNHZinit.GetDelay("reward1"));
        LANRIDORFlurry.Instance.pSetEventStr("Reward Gold Earned");
    }

    public void RewardMoney(int amount)
    {
        money += amount;
    }
}
