using UnityEngine;
using GURLs;

public class ScreenMainMenu : MonoBehaviour
{
  
	void OnEnable()
	{
        //Выключаем все гуишьные компоненты на сцене, чтобы можно было красиво показывать первый экран(на случай первого облета камеры)
		FindObjectOfType<ShowHide>().menu = new GameObject[] { gameObject };

        // Cleared on every enable, as the other menu screens do in Start.
        GBNHZshow.Instance.SetGameSceneFlag(false);

    }

	public void StartGame()
	{
		MainManager.Instance.GoToScreen(MainManager.Instance.screenFirst);
	}
}
