/*
 * Tracks a character's health and turns collisions and direct SetDamage calls into damage, death
 * and rewards. OnCollisionEnter works out damage from the first contact only and passes it to
 * SetDamage when it exceeds 5. SetDamage calls SetIsStandable(false) and puts any AIChar into
 * fighting mode. On the killing hit it either ends the game for the player or ragdolls an NPC,
 * drops money and removes the body after ten seconds. Objects without ThirdPersonCharacter take no
 * damage.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class CharLife : MonoBehaviour {
    public Transform money;
    public float lifes = 10;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnCollisionEnter(Collision c)
    {
        foreach(var a in c.contacts)
        {
            float vm = 0; 
            if (a.otherCollider.transform.root.GetComponent<Rigidbody>())
            {
                // Being hit by a body gives its speed times its mass divided by 1000; for example,
                // a 1500 kg car at 10 m/s gives 15, while a 70 kg body needs more than about 71
                // m/s to pass 5.
                vm = a.otherCollider.transform.root.GetComponent<Rigidbody>().velocity.magnitude * a.otherCollider.transform.root.GetComponent<Rigidbody>().mass / 1000;
            }
            else
            {
                // When the other root has no Rigidbody, damage is half of this character's own
                // speed, so it needs more than 10 units per second to count.
                vm = GetComponent<Rigidbody>().velocity.magnitude;
                vm /= 2;
            }

            if (vm > 5)
            {
                SetDamage(vm);
            }

            // Only the first contact point is evaluated.
            break;
        }
    }

    public void SetDamage(float v)
    {
        if (!GetComponent<ThirdPersonCharacter>())
        {
            return;
        }
        GetComponent<ThirdPersonCharacter>().SetIsStandable(false);
        bool alive = lifes > 0;
        lifes -= v;
        if (GetComponent<AIChar>())
        {
            GetComponent<AIChar>().FigthingOn();
        }

        // Death is handled once, on the hit that takes health to zero.
        if (lifes <= 0 && alive)
        {
            bool isPlayer = false;
            // Only killing a pedestrian marked AttakeOnPlayer gives 100 experience.
            if (GetComponent<ThirdPersonUserControl>() && GetComponent<ThirdPersonUserControl>().enabled)
            {
                isPlayer = true;
            }
            else
            {
                if (GetComponent<AttakeOnPlayer>())
                {
                    CharParameters.inst.AddExp(100);
                }
            }

            if (!isPlayer)
            {
                // On an NPC death the collider is disabled, the AI, control, character and
                // Rigidbody components are removed and the Animator is stopped, leaving physics to
                // the ragdoll.
                GetComponent<Collider>().enabled = false;
                Destroy(GetComponent<AIChar>());
                Destroy(GetComponent<ThirdPersonUserControl>());
                Destroy(GetComponent<ThirdPersonCharacter>());
                GetComponent<Animator>().enabled = false;
                Destroy(GetComponent<Rigidbody>());
                 if (GetComponentInChildren<RagdollEnabler>())
                {
                    GetComponentInChildren<RagdollEnabler>().ActivateRagdoll();
                }

                GetComponent<ThirdPersonCharacter>().SetIsStandable(false);
                
            }
      

            if (isPlayer)
            {
                GameMenu.Instance.OnEnd(false, 0, 0, -1);
                // If the player replays, this handler restores health to Max_health times 100.
                GameMenu.Instance.OnReplaySuccess += delegate
                {
                    lifes = CharParameters.inst.Max_health * 100;
                };
            }
            else
            {
            
                // The body is destroyed ten seconds later.
                Destroy(gameObject, 10);
                if (money)
                {
                    Instantiate(money, transform.position + Vector3.up, new Quaternion());
                }

                if (GetComponent<AttakeOnPlayer>())
                {
                    Dostizhenia.inst.KilledPeople++;
                }
            }
        }
    }
}
