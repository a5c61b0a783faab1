/*
 * Sends an analytics event when the more-games or rate button on the result screen is pressed, and
 * the event name marks whether the battle was won.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;


public class WinLoseFlurry : MonoBehaviour
{

	public GameObject btnMoreGame;
	public GameObject btnRateGame;

	private string fluryStrMoreGames;
	private string fluryStrRateGame;

	public void StartFluryMoreGames()
	{
		LANRIDORFlurry.Instance.pSetEventStr(fluryStrMoreGames);


	}

	public void StartFluryRateGame()
	{
		LANRIDORFlurry.Instance.pSetEventStr(fluryStrRateGame);


	}

	void OnEnable()
	{
        if (MainManager.Instance.playerWonBattle)
        {
            fluryStrMoreGames = "Tap More Games WW";
            fluryStrRateGame = "Tap Rate App WW";
        }
        else
        {
            fluryStrMoreGames = "Tap More Games LW";
            fluryStrRateGame = "Tap Rate App LW";
        }


		// Removing before adding keeps a single listener per button, even though OnEnable runs
		// every time the screen is enabled.
		btnMoreGame.GetComponent<Button>().onClick.RemoveListener(StartFluryMoreGames);
		btnMoreGame.GetComponent<Button>().onClick.AddListener(StartFluryMoreGames);
		btnRateGame.GetComponent<Button>().onClick.RemoveListener(StartFluryRateGame);
		btnRateGame.GetComponent<Button>().onClick.AddListener(StartFluryRateGame);
	}
}
