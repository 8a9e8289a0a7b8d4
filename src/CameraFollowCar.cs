using UnityEngine;

/// <summary>
/// Keeps the camera at the car the player drives plus an offset; it starts disabled.
/// </summary>
public class CameraFollowCar : MonoBehaviour
{
    public static CameraFollowCar Inst;
    public Vector3 offset = new Vector3(0, 4, -8);
    private Rigidbody target;

    void Awake()
    {
        Inst = this;
    }

    public void SetTarget(Rigidbody t)
    {
        target = t;
    }

    void Update()
    {
        transform.position = target.transform.position + offset;
    }
}
