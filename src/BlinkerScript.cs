using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A screen blink that hides a change. Each time it is enabled it runs once on unscaled time, so it
/// also runs while the game is paused: functionToCall is invoked at its middle, and at its end the
/// object deactivates itself.
/// </summary>
public class BlinkerScript : MonoBehaviour
{
    public UnityEvent functionToCall = new UnityEvent();
    public float duration = 0.5f;

    private float timer;
    private bool called;

    void OnEnable()
    {
        timer = 0;
        called = false;
    }

    void Update()
    {
        timer += Time.unscaledDeltaTime;
        if (!called && timer >= duration / 2)
        {
            called = true;
            functionToCall.Invoke();
        }
        if (timer >= duration)
        {
            gameObject.SetActive(false);
        }
    }
}
