/*
 * Shows the car-enter button while any car within 2 units has a disabled CarAIControl and no
 * QuestMoveToPoint, and points the button at that car's root; otherwise it hides the button. The
 * check runs every physics step, and the first matching collider wins.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class CarDetecting : MonoBehaviour {
    private CarEnterBtn carBtn;
    // Use this for initialization
    void Start () {
        carBtn = FindObjectOfType<CarEnterBtn>();
    }

    void FixedUpdate () {
		Collider[] cc = Physics.OverlapSphere(transform.position, 2);
        foreach(var c in cc)
        {
            if (c.transform.root.GetComponent<CarAIControl>() && !c.transform.root.GetComponent<CarAIControl>().enabled && !c.transform.root.GetComponent<QuestMoveToPoint>())
            {
                carBtn.transform.gameObject.SetActive(true);
                carBtn.SetTarget(c.transform.root);
                return;
            }
        }

        if (carBtn)
        {
            carBtn.transform.gameObject.SetActive(false);
        }
    }
}
