/*
 * Switches the player between walking and driving when the button is clicked, using whether
 * CameraFollowCar is enabled to tell which mode is active. Leaving the car hands the camera back
 * to CameraFollowChar, reactivates the character's root beside the car and swaps the controller
 * panels. Entering hides the character, enables CarUserControl on the car and makes the camera
 * follow the car's Rigidbody. Both branches use target, so SetTarget, which CarDetecting calls,
 * must run before OnClick.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.Vehicles.Car;
using UnityStandardAssets.Vehicles.Ball;

public class CarEnterBtn : MonoBehaviour {
    public GameObject carController;
    public GameObject charController;
    private Transform target;
    public static CarEnterBtn inst;
    // Use this for initialization
    void Start () {
        inst = this;
        // Starts in walking mode, with the car controls hidden and the character controls shown.
        carController.SetActive(false);
        charController.SetActive(true);
    }

    public void OnClick () {
		if(CameraFollowCar.Inst.enabled == true)
        {
            CameraFollowCar.Inst.enabled = false;
            CameraFollowCar.Inst.GetComponent<CameraFollowChar>().enabled = true;
            target.GetComponent<CarUserControl>().enabled = false;
            
            CameraFollowCar.Inst.GetComponent<CameraFollowChar>().target.transform.root.gameObject.SetActive(true);
            // The character reappears two units to the right of the car.
            CameraFollowCar.Inst.GetComponent<CameraFollowChar>().target.transform.root.position= target.position + target.right*2;
            carController.SetActive(false);
            charController.SetActive(true);

            CameraFollowCar.Inst.GetComponent<CameraFollowChar>().target.transform.root.gameObject.GetComponent<ThirdPersonUserControl>().TakeGun();
            CameraFollowCar.Inst.GetComponent<CameraFollowChar>().target.transform.root.gameObject.GetComponent<ThirdPersonUserControl>().TakeGun();
        }
        else
        {
            CameraFollowCar.Inst.enabled = true;
            CameraFollowCar.Inst.SetTarget(target.GetComponent<Rigidbody>());
            CameraFollowCar.Inst.GetComponent<CameraFollowChar>().enabled = false;

            CameraFollowCar.Inst.GetComponent<CameraFollowChar>().target.transform.root.gameObject.SetActive(false);
            target.GetComponent<CarUserControl>().enabled = true;
            target.GetComponent<CarController>().Move(0, -1, 0, 0);
            target.GetComponent<CarController>().Move(0, 1, 0, 0);
            charController.SetActive(false);
            carController.SetActive(true);
        }
    }

    public void SetTarget(Transform t)
    {
        target = t;
    }
}
