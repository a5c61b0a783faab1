/*
 * Pauses and resumes a battle and sends replay or quit requests to MainManager. Both requests stop
 * the current round first.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour
{
    public GameObject panelPause, YT, CP;
    private CoolTool _coolTool;

    void Awake()
    {
        _coolTool = GameObject.Find("CoolTool").GetComponent<CoolTool>();
    }

    public void SetPause(bool state)
    {
        panelPause.SetActive(state);

        // timeScale 0 freezes time-scaled updates; MainManager's replay and menu transitions set
        // it back to 1.
        Time.timeScale = state ? 0 : 1;

        if (state)
        {
            GBNHZshow.Instance.Show("pause");
        }
    }

    public void Replay()
    {
        ResourcesManager.Instance.StopRound();
        MainManager.Instance.GoToProcess(MainManager.GameProcess.Replay);
    }

    public void ToMenu()
    {
        ResourcesManager.Instance.StopRound();
        MainManager.Instance.GoToProcess(MainManager.GameProcess.GameToMenu);
    }
}
