/*
 * The player's fighter in battle. Punch lands a hit through ResourcesManager, which ignores it
 * outside a fight, and SetStance records the stance and sets the follow camera's height.
 */
using UnityEngine;

public class BattleP1 : MonoBehaviour
{
    private static BattleP1 _instance = null;
    public static BattleP1 Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleP1>();
            }
            return _instance;
        }
    }

    public StanceType stance = StanceType.Middle;

    public void Punch()
    {
        ResourcesManager.Instance.Hit(true);
    }

    /// <summary>
    /// The camera's height follows the stance: 0 Upper, 1 Middle, 2 Lower.
    /// </summary>
    public void SetStance(int newStance)
    {
        // Play.Tap passes the typed number here, so "SetStance 2" sets Lower.
        stance = (StanceType)newStance;
        Camera.main.GetComponent<PlayerFollow>().heightOffset = MainManager.Instance.GetCamHeightForStance(stance);
    }
}
