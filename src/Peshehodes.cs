/*
 * Spawns and despawns pedestrians around the main camera, using this object's children as spawn
 * marks. Every 1.3 seconds, while fewer than 8 are tracked, it spawns at most one random prefab.
 * It uses the first mark that is between 25 and 50 units from the camera, has no Rigidbody-bearing
 * object within 3 units and has ground within 3 units below. Passes that do not spawn remove
 * destroyed pedestrians from the list and destroy any that are farther than 50 units from the
 * camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class Peshehodes : MonoBehaviour {
    public Transform[] chars_prefs;
    private Transform[] marks;
    private List<Transform> chars;

    private float t1 =0, intr = 1.3f;

    private int limit = 8;
    private float dist = 50;
	// Use this for initialization
	void Start () {
        t1 = intr * Random.value;
        chars = new List<Transform>();
        marks = new Transform[transform.childCount];
        for(int i = 0; i < transform.childCount; i++)
        {
            marks[i] = transform.GetChild(i);
            // Removing the renderers makes the marks invisible at runtime.
            Destroy(marks[i].GetComponent<Renderer>());
        }
    }
	
	// Update is called once per frame
	void Update () {
        t1 += Time.deltaTime;

        if(t1 < intr)
        {
            return;
        }

        if (Camera.main == null)
        {
            return;
        }

        // The timer is reset only when a camera exists, so without one the check repeats every
        // frame.
        t1 = 0;
        if (chars.Count < limit)
        {
            foreach (var mark in marks)
            {
                if (Vector3.Distance(mark.position, Camera.main.transform.position) < dist && Vector3.Distance(mark.position, Camera.main.transform.position) > dist/2)
                {
                    bool occupied = false;
                    // проверка на наличие рядом других персонажей
                    Collider[] cc = Physics.OverlapSphere(mark.position, 3);
                    foreach(var c in cc)
                    {
                        if (c.transform.root.GetComponent<Rigidbody>())
                        {
                            occupied = true;
                        }
                    }
                    RaycastHit hh;
                    if (!occupied && Physics.Raycast(mark.position, Vector3.down, out hh, 3))
                    {
                        chars.Add(Instantiate(chars_prefs[Random.Range(0, chars_prefs.Length)], hh.point, mark.rotation));
                        // Returning after a spawn skips the cleanup loop for this pass.
                        return;
                    }
                }
            }
        }

        for(int i =0; i < chars.Count; i++)
        {
            if(chars[i] == null)
            {
                chars.RemoveAt(i);
                // Steps back so the element shifted into index i is not skipped.
                i--;
            } else if(Vector3.Distance(chars[i].position, Camera.main.transform.position) > dist)
            {
                if(chars[i] != null) Destroy(chars[i].gameObject);
                chars.RemoveAt(i);
                i--;
            }
        }
    }
}
