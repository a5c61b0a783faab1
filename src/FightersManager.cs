using UnityEngine;

public class FightersManager : MonoBehaviour
{
    private static FightersManager _instance = null;
    public static FightersManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FightersManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The cost of an upgrade, by stat and by the level it is bought at.
    /// </summary>
    public int[][] statCosts;
    public SkinsDataSetup[] skinsData;

    public int selectedFighter;
    public int displayedSkin;

    private int _displayedFighter;
    /// <summary>
    /// Setting it shows that fighter in displayedSkin on the menu, so assigning it to itself
    /// redraws the model.
    /// </summary>
    public int displayedFighter
    {
        get { return _displayedFighter; }
        set
        {
            _displayedFighter = value;
            MenuFighters.Instance.ShowFighter(value, displayedSkin);
        }
    }

    public void OwnFighter(int index)
    {
        AFCharacterData fighter = Instantiate(AFConfigData.config.characters[index]);
        AFConfigData.config.ownedCharacters[index] = fighter;
        PlayerPrefs.SetInt("Fighter_" + index + "_stats", (int)fighter.myStats);
    }

    public void MakeEnemy(int index)
    {
        MainManager.Instance.idFighterAI = index;
        MainManager.Instance.idSkinAI = AFConfigData.config.enemyMightUseSkins
            ? Random.Range(0, AFConfigData.config.characters[index].skins.Count + 1)
            : 0;
        MenuFighters.Instance.ShowFighter(index, MainManager.Instance.idSkinAI);
    }

    public AFStats GetPlayerStats()
    {
        return AFConfigData.config.ownedCharacters[MainManager.Instance.idFighterP1].myStats;
    }

    /// <summary>
    /// Each level of the opponent's base stats rises by one for every difficulty level above 1,
    /// up to 10.
    /// </summary>
    public AFStats GetEnemyStats()
    {
        AFStats stats = AFConfigData.config.characters[MainManager.Instance.idFighterAI].myStats;
        for (int i = 0; i < 8; i++)
        {
            stats[i] = Mathf.Min(10, stats[i] + MainManager.Instance.battleDifficulty - 1);
        }
        return stats;
    }
}
