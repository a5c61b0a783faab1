using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Both fighters' health in the current round. Punches count only while isFighting is on.
/// </summary>
public class ResourcesManager : MonoBehaviour
{
    private static ResourcesManager _instance = null;
    public static ResourcesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ResourcesManager>();
            }
            return _instance;
        }
    }

    public Text healthP1;
    public Text healthAI;
    public bool isFighting;

    private AFStats statsP1, statsAI;
    private int hpP1, hpAI;

    public void NewRound(AFStats playerStats, AFStats enemyStats)
    {
        statsP1 = playerStats;
        statsAI = enemyStats;
        hpP1 = 10 + 2 * playerStats.Health;
        hpAI = 10 + 2 * enemyStats.Health;
        ShowHealth();
    }

    /// <summary>
    /// A punch takes the attacker's Damage less half the defender's Defense, at least 1. The side
    /// whose health reaches 0 loses the round.
    /// </summary>
    public void Hit(bool byPlayer)
    {
        if (!isFighting)
            return;

        if (byPlayer)
            hpAI -= Mathf.Max(1, statsP1.Damage - statsAI.Defense / 2);
        else
            hpP1 -= Mathf.Max(1, statsAI.Damage - statsP1.Defense / 2);
        ShowHealth();

        if (hpP1 <= 0 || hpAI <= 0)
        {
            StopRound();
            BattleManager.Instance.EndRound(hpAI <= 0);
        }
    }

    public void StopRound()
    {
        isFighting = false;
    }

    void ShowHealth()
    {
        healthP1.text = Mathf.Max(0, hpP1).ToString();
        healthAI.text = Mathf.Max(0, hpAI).ToString();
    }
}
