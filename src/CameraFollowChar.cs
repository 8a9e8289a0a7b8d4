using UnityEngine;

/// <summary>
/// Keeps the camera at the walking player plus an offset.
/// </summary>
public class CameraFollowChar : MonoBehaviour
{
    public Transform target;
    public Vector3 offset = new Vector3(0, 3, -6);

    void Update()
    {
        transform.position = target.position + offset;
    }
}
