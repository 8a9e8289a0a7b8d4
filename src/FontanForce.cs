/*
 * Snaps the fountain onto ground up to one unit below it in Start. Then, every physics step, it
 * pushes any Rigidbody whose collider lies within two units above it upward with a 1000-unit
 * impulse at the hit point.
 */
using UnityEngine;

public class FontanForce : MonoBehaviour {

	// Use this for initialization
	void Start () {
        RaycastHit hh;
        if (Physics.Raycast(transform.position, Vector3.down, out hh,1))
        {
            transform.position = hh.point;
        }
    }
	
	void FixedUpdate () {
        RaycastHit hh;
        if (Physics.Raycast(transform.position, Vector3.up, out hh, 2))
        {
            if (hh.collider.transform.root.GetComponent<Rigidbody>())
            {
                hh.collider.transform.root.GetComponent<Rigidbody>().AddForceAtPosition(Vector3.up * 1000, hh.point, ForceMode.Impulse);
            }
        }
    }
}
