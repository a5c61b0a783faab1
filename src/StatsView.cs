/*
 * Fills a row of stat views for one fighter. Owned fighters show their current levels with the
 * next upgrade cost and whether it is affordable. Unowned fighters show the base config stats with
 * no cost and no upgrade.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsView : MonoBehaviour
{
    public Sprite filled;
    public Sprite empty;

    public OneStatView[] statsArray;

    public void DisplayStats(int idFighter)
    {
        if (AFConfigData.config.ownedCharacters != null && AFConfigData.config.ownedCharacters[idFighter] != null)
        {
            AFCharacterData f = AFConfigData.config.ownedCharacters[idFighter];
            for (int i = 0; i < statsArray.Length; ++i)
            {
                statsArray[i].SetStatView(f.myStats[i]);

                // Levels stop at 10, and statCosts[i] is indexed by current level, so level 3
                // shows statCosts[i][3].
                if (f.myStats[i] < 10)
                {
                    statsArray[i].SetUpgradeCostText(FightersManager.Instance.statCosts[i][f.myStats[i]] + "");
                }
                else
                {
                    statsArray[i].SetUpgradeCostText("MAX");
                }
                // UpgradeStat checks this flag before charging, so it is false at the cap as well
                // as when money is short.
                statsArray[i].SetEnoughMoneyStatus(f.myStats[i] < 10 && FightersManager.Instance.statCosts[i][f.myStats[i]] <= MainManager.Instance.money);

            }
        }
        else
        {
            AFCharacterData f = AFConfigData.config.characters[idFighter];
            for (int i = 0; i < statsArray.Length; ++i)
            {
                statsArray[i].SetStatView(f.myStats[i]);
                statsArray[i].SetUpgradeCostText("");
                statsArray[i].SetEnoughMoneyStatus(false);
            }
        } 

    }

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
