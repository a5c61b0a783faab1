using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a battle of best of three rounds: the intro, the tutorial on the first battle, the start of
/// each round's fight and the end of each round.
/// </summary>
public class BattleManager : MonoBehaviour
{
    private static BattleManager _instance = null;
    public static BattleManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleManager>();
            }
            return _instance;
        }
    }

    public Text nameP1;
    public Text nameAI;
    public WinsIndicator[] winsP1;
    public WinsIndicator[] winsAI;
    public GameObject tutorial;

    public void StartIntro(string p1, string ai)
    {
        nameP1.text = p1;
        nameAI.text = ai;
        foreach (WinsIndicator w in winsP1.Concat(winsAI))
        {
            w.SetDefault();
        }
        Camera.main.GetComponent<CameraIntro>().enabled = true;
    }

    /// <summary>
    /// The tutorial shows once, with game time frozen until TutorialScript calls AfterTutorial.
    /// </summary>
    public void IntroEnded()
    {
        if (PlayerPrefs.GetInt("NeedTutorial", 1) == 1)
        {
            tutorial.SetActive(true);
            Time.timeScale = 0;
        }
        else
        {
            StartFight();
        }
    }

    public void NoIntroStart(string p1, string ai)
    {
        nameP1.text = p1;
        nameAI.text = ai;
        StartFight();
    }

    public void AfterTutorial()
    {
        StartFight();
    }

    void StartFight()
    {
        Camera.main.GetComponent<PlayerFollow>().enabled = true;
        ResourcesManager.Instance.isFighting = true;
    }

    /// <summary>
    /// The winner's next indicator lights up. A side with all its indicators lit takes the battle.
    /// </summary>
    public void EndRound(bool playerWon)
    {
        WinsIndicator[] wins = playerWon ? winsP1 : winsAI;
        wins.First(w => !w.IsWin()).SetWin();

        if (wins.All(w => w.IsWin()))
        {
            MainManager.Instance.playerWonBattle = playerWon;
            MainManager.Instance.GoToProcess(MainManager.GameProcess.EndBattle);
        }
        else
        {
            MainManager.Instance.GoToProcess(MainManager.GameProcess.NextRound);
        }
    }
}
