using UnityEngine;

public class BattleAI : MonoBehaviour
{
    private static BattleAI _instance = null;
    public static BattleAI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleAI>();
            }
            return _instance;
        }
    }

    public float punchInterval = 1.5f;
    private float timer;

    /// <summary>
    /// Punches the player on game time, so it waits while the game is paused or in the tutorial.
    /// </summary>
    void Update()
    {
        if (!ResourcesManager.Instance.isFighting)
            return;

        timer += Time.deltaTime;
        if (timer >= punchInterval)
        {
            timer -= punchInterval;
            ResourcesManager.Instance.Hit(false);
        }
    }
}
