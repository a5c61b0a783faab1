using UnityEngine;

/// <summary>
/// The battle's opening camera move: while enabled it moves the camera from startPos to endPos over
/// duration seconds of game time, then disables itself and tells BattleManager.
/// </summary>
public class CameraIntro : MonoBehaviour
{
    public Vector3 startPos;
    public Vector3 endPos;
    public float duration = 2;

    private float timer;

    void OnEnable()
    {
        timer = 0;
        GetComponent<PlayerFollow>().enabled = false;
    }

    void Update()
    {
        timer += Time.deltaTime;
        transform.position = Vector3.Lerp(startPos, endPos, timer / duration);
        if (timer >= duration)
        {
            enabled = false;
            BattleManager.Instance.IntroEnded();
        }
    }
}
