// Stand-in for the Unity engine's Standard Assets vehicles: only the car parts that this game calls.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarController : MonoBehaviour
    {
        // Speed gained along forward by one call at full throttle.
        public float acceleration = 0.5f;

        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            GetComponent<Rigidbody>().velocity += transform.forward * accel * acceleration;
        }
    }

    public class CarAIControl : MonoBehaviour
    {
    }

    public class CarUserControl : MonoBehaviour
    {
    }
}

namespace UnityStandardAssets.Vehicles.Ball
{
    public class Ball : MonoBehaviour
    {
    }
}
