/*
 * Drives a non-player ThirdPersonCharacter each frame. It either wanders between random terrain
 * waypoints or, in fighting mode, chases and attacks a target. Update first moves the character
 * toward target_pos, where Vector3.zero means no destination. Then, only once per interval
 * seconds, it makes decisions: it attacks when in range and, if it has no target, scans for the
 * nearest live CharLife; when wandering, it picks a new waypoint through GetWayPoint.
 * SetAttakedTarged and FigthingOn switch fighting mode on, nothing in this class switches it off,
 * and CharLife calls FigthingOn whenever the character takes damage.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class AIChar : MonoBehaviour {
    public bool rangedWeapon = false;
    public float stopDistance;
    /// <summary>
    /// interval is the number of seconds between decision passes, and t1 accumulates Time.deltaTime
    /// toward it.
    /// </summary>
    private float interval = 1, t1 = 0;
    public ThirdPersonCharacter character { get; private set; }

    private float speed = 0.3f;
    private Vector3 target_pos = Vector3.zero;

    public bool fighting_mode_ai = false;

    /// <summary>
    /// Longest distance, in units, that is probed when looking for a new wander waypoint.
    /// </summary>
    private float new_target_dist = 25;

    public Transform target_for_attake;

    
    public bool Fighting_mode_ai
    {
        get
        {
            return fighting_mode_ai;
        }
      
    }

    // Use this for initialization
    void Start () {
        speed = 0.3f;
        character = GetComponent<ThirdPersonCharacter>();
        target_pos = Vector3.zero;
        // Spreads out decision frames: with interval 1, t1 starts anywhere in [0,1), so the first
        // pass comes 0 to 1 second after Start.
        t1 = interval * Random.value;
    }

    public void SetAttakedTarged(Transform t)
    {
        target_for_attake = t;
        FigthingOn();
    }

    public void FigthingOn()
    {
        fighting_mode_ai = true;
        t1 = interval * Random.value;
        // Fighting raises move speed from the wandering 0.3 to 1 and re-randomizes the decision
        // timer.
        speed = 1f; 
    }

    public void SetTarget(Transform t)
    {
        // Copies the position once, so a Transform that moves later is not followed.
        target_pos = t.position;
    }

    public void SetTarget(Vector3 t)
    {
        target_pos = t;
    }
    
    // Update is called once per frame
    void Update () {
        // While exhausted the character stands and stops attacking, and the method returns before
        // the timer, so t1 does not advance.
        if (character.staminaParam < 0.1f)
        {
            character.Move(Vector3.zero, false, false);
            character.Attake(0);
            return;
        }

        if (fighting_mode_ai)
        {
            if (target_for_attake == null)
            {
                // Losing the target clears the destination, which makes the character stand still
                // below.
                target_pos = Vector3.zero;
            }
            else
            {
                target_pos = target_for_attake.position;
            }
            
            // A target whose root has lost its Rigidbody (CharLife destroys it on death) is
            // dropped, but the position copied above still drives this frame's movement.
            if(target_for_attake!=null &&(target_for_attake.GetComponent<Rigidbody>()== null))
            {
                target_for_attake = null;
            }
        }

        if (target_pos != Vector3.zero)
        {
            var move = target_pos - transform.position;
            // Flattened to the horizontal plane, so height differences affect neither direction
            // nor the range check.
            move.y = 0;

            if (!rangedWeapon)
            {
                // Within 1.5 units a melee character creeps at a quarter of its speed instead of
                // stopping; for example, speed 1 gives a move vector of length 0.25.
                if (move.magnitude < 1.5f)
                {
                    character.Move(move.normalized * speed / 4, false, false);
                }
                else
                {
                    character.Move(move.normalized * speed, false, false);
                }
            }
            else
            {
                // Ranged characters slow down at stopDistance instead of at 1.5.
                if (move.magnitude < stopDistance)
                {
                    character.Move(move.normalized * speed / 4, false, false);
                }
                else
                {
                    character.Move(move.normalized * speed, false, false);
                }
            }

            
        }
        else
        {
            character.Move(Vector3.zero, false, false);
        }

        t1 += Time.deltaTime;

        if (t1 < interval)
        {
            return;
        }
        // Everything below runs at most once per interval.
        t1 = 0;


        if (fighting_mode_ai)
        {
            

            if (!rangedWeapon)
            {
                // Attacking needs the target in range, measured as a 3D distance unlike the
                // flattened movement check, and still alive, meaning its root still has a
                // Rigidbody.
                if (Vector3.Distance(target_pos, transform.position) < 1.5f && target_for_attake!=null && target_for_attake.GetComponent<Rigidbody>()!=null)
                {
                    character.Attake(1);
                }
                else
                {
                    character.Attake(0);
                }
            }
            else
            {
                if (Vector3.Distance(target_pos, transform.position) < stopDistance && target_for_attake != null && target_for_attake.GetComponent<Rigidbody>() != null)
                {
                    character.Attake(1);
                }
                else
                {
                    character.Attake(0);
                }
            }

            

            if (target_for_attake == null)
            {
                // With no target, picks the nearest object within 100 units whose root has
                // CharLife and a Rigidbody (is alive), skipping itself; this can also be the player.
                Collider[] cc = Physics.OverlapSphere(transform.position, 100);

                foreach(var c in cc)
                {
                    if (c.transform.root.GetInstanceID() == transform.GetInstanceID()) continue;

                    if (c.transform.root.GetComponent<CharLife>() && c.transform.root.GetComponent<Rigidbody>())
                    {
                        if (target_for_attake == null)
                        {
                            target_for_attake = c.transform.root;
                        }
                        else
                        {
                            if (Vector3.Distance(target_for_attake.position, transform.position) > Vector3.Distance(c.transform.root.position, transform.position)){
                                target_for_attake = c.transform.root;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // While wandering, coming within 1 unit of the waypoint clears it, so a new one is
            // chosen below.
            if ((target_pos - transform.position).magnitude < 1)
            {
                target_pos = Vector3.zero;
            }

            if (target_pos == Vector3.zero)
            {
                // Tries straight ahead at full distance first, then up to 10 random horizontal
                // directions at 20% to 100% of that distance; if all of them fail, target_pos
                // stays zero and the character stands until the next pass.
                target_pos = GetWayPoint(transform.forward, new_target_dist);
                int limit = 0;
                while (target_pos == Vector3.zero && limit < 10)
                {
                    limit++;
                    target_pos = GetWayPoint(new Vector3(Random.Range(-1f, 1), 0, Random.Range(-1f, 1)).normalized, new_target_dist * Random.Range(.2f, 1f));
                }
            }
        }
    }

    /// <summary>
    /// Returns a ground point dist units along dir, or Vector3.zero if the path is blocked or no
    /// Terrain lies below. For example, with dir forward and dist 25, a ray from one unit above the
    /// character must hit nothing for 25 units, and then a 2-unit downward ray from that far point
    /// must hit a collider whose root is named Terrain.
    /// </summary>
    Vector3 GetWayPoint(Vector3 dir, float dist = 10)
    {
        if(Physics.Raycast(transform.position + Vector3.up, dir, dist))
        {
            return Vector3.zero;
        }

        RaycastHit h;
        if (Physics.Raycast(transform.position + Vector3.up + dir * dist, Vector3.down, out h, 2))
        {
            if (h.collider.transform.root.name == "Terrain")
            {
                return h.point;
            }
        }

        return Vector3.zero;
    }
}
