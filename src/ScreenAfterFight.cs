using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// After-fight screen, beside WinLoseFlurry: the result and the coins it earned.
/// </summary>
public class ScreenAfterFight : MonoBehaviour
{
	public Text result;
	public Text coins;

	void Start()
	{
		result.text = MainManager.Instance.playerWonBattle ? "You win" : "You lose";
		coins.text = "+" + MainManager.Instance.EndBattleMoney();
	}

	public void Replay()
	{
		MainManager.Instance.GoToProcess(MainManager.GameProcess.Replay);
	}

	public void ToMenu()
	{
		MainManager.Instance.GoToProcess(MainManager.GameProcess.GameToMenu);
	}
}
