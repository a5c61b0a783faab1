/*
 * Steps through tutorial panels, showing only the panel for the current stage. After the last
 * panel it restores normal time, stores NeedTutorial as 0, hides itself and calls
 * BattleManager.AfterTutorial, e.g. with 3 panels the third NextStage call ends it.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    int stage;
    public GameObject[] panels;
    
    // В зависимости от стадии туториала показывается разный объект.

	void OnEnable()
	{
        stage = 0;
        SwitchToPanel(stage);
	}

    void SwitchToPanel(int index)
    {
        for(int i = 0; i<panels.Length;++i)
        {
            panels[i].SetActive(i == index);
        }
    }

    public void NextStage()
    {
        ++stage;
        if (stage < panels.Length)
            SwitchToPanel(stage);
        else
        {
            Time.timeScale = 1f;
            PlayerPrefs.SetInt("NeedTutorial",0);
            gameObject.SetActive(false);
            BattleManager.Instance.AfterTutorial();
        }
    }
}
