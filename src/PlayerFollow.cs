/*
 * Keeps the camera at a fixed offset and rotation from the player in LateUpdate, easing an extra
 * vertical offset toward heightOffset.
 */
using UnityEngine;

public class PlayerFollow : MonoBehaviour
{

    public Transform player;

    public Vector3 offsetPos;
    public Vector3 offsetRot;
    public float transitionSpeed;

    [HideInInspector]
    public float heightOffset;
    private float dynamicHeight;


    private void OnEnable()
    {
        if (player == null)
        {
            // With no player assigned, the component turns itself off.
            enabled = false;
            return;
        }
        transform.position = player.position + offsetPos;
        transform.rotation = Quaternion.Euler(offsetRot);
    }

    private void LateUpdate()
    {
        if (player == null)
        {
            enabled = false;
            return;
        }
        // Closes deltaTime * transitionSpeed of the gap each frame. At speed 5 and 60 fps, that is
        // about 8% per frame.
        dynamicHeight = Mathf.Lerp(dynamicHeight, heightOffset, Time.deltaTime * transitionSpeed);
        transform.position = player.position + offsetPos + (Vector3.up*dynamicHeight);
        transform.rotation = Quaternion.Euler(offsetRot);
    }
}
