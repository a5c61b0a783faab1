using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Difficulty screen: shows the rolled opponent and the highest open level. Only open levels start
/// a battle.
/// </summary>
public class ScreenDifficulty : MonoBehaviour
{
	public Text opponentName;
	public Text maxLevel;

	void Start()
	{
		opponentName.text = AFConfigData.config.characters[MainManager.Instance.idFighterAI].myName;
		maxLevel.text = PlayerPrefs.GetInt("MaxDifficulty", 1).ToString();
		GBNHZshow.Instance.SetGameSceneFlag(false);
	}

	public void SelectDifficulty(int level)
	{
		if (level > PlayerPrefs.GetInt("MaxDifficulty", 1))
			return;

		MainManager.Instance.battleDifficulty = level;
		MainManager.Instance.GoToScreen(MainManager.Instance.screenBattleGUI);
	}

	public void BackToLocations()
	{
		MainManager.Instance.GoToScreen(MainManager.Instance.screenLocations);
	}
}
