using UnityEngine;

public class Gidrant : MonoBehaviour {
    public Transform fontan;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
            // The hydrant counts as broken once its FixedJoint is gone; it spawns one fountain and
            // then removes this script so it never spawns again.
            if(GetComponent<FixedJoint>() == null) { 
            Instantiate(fontan, transform.position, fontan.rotation);
            Destroy(this);
        }
    }
}
