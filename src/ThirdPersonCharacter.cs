/*
 * Update counts a knock-down out and refills stamina while not striking; Move sets the body's
 * horizontal velocity, zero while down; Attake spends stamina, then damages the nearest other
 * character by pivot distance and, on an AIChar, names the striker as its target.
 */
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>
    /// A character's body: walks where it is told, strikes the nearest character in reach, and
    /// falls down on a hit.
    /// </summary>
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public float walkSpeed = 3;
        public float reach = 1.5f;
        public float damage = 2;
        // Stamina lost per strike, and regained per second while not striking.
        public float strikeCost = 0.25f, staminaRecovery = 0.1f;
        public float standUpTime = 1;
        public float staminaParam = 1;

        private bool standable = true, striking = false;
        private float downTime = 0;

        void Update()
        {
            if (!standable)
            {
                downTime += Time.deltaTime;
                // Stands again on the first frame past standUpTime, about the 51st at 0.02 s.
                if (downTime > standUpTime)
                {
                    SetIsStandable(true);
                }
            }

            if (!striking)
            {
                staminaParam = System.Math.Min(1, staminaParam + staminaRecovery * Time.deltaTime);
            }
        }

        public void Move(Vector3 move, bool crouch, bool jump)
        {
            var body = GetComponent<Rigidbody>();
            var v = standable ? move * walkSpeed : Vector3.zero;
            body.velocity = new Vector3(v.x, body.velocity.y, v.z);
        }

        public void Attake(int a)
        {
            striking = a == 1;
            if (!striking)
            {
                return;
            }
            // Four strikes empty full stamina, 1 - 4 × 0.25 = 0, and Max keeps it from going
            // below.
            staminaParam = System.Math.Max(0, staminaParam - strikeCost);

            Transform nearest = null;
            // Starting best at reach limits hits to roots whose pivots lie within reach, though
            // OverlapSphere also returns boxes whose nearest surface point is that close.
            float best = reach;
            foreach (var c in Physics.OverlapSphere(transform.position, reach))
            {
                var other = c.transform.root;
                float d = Vector3.Distance(other.position, transform.position);
                // Skipping its own root ignores the striker's ragdoll too; at equal distances the
                // later collider's root wins.
                if (other != transform.root && other.GetComponent<CharLife>() && d <= best)
                {
                    nearest = other;
                    best = d;
                }
            }

            if (nearest)
            {
                nearest.GetComponent<CharLife>().SetDamage(damage);
                if (nearest.GetComponent<AIChar>())
                {
                    nearest.GetComponent<AIChar>().SetAttakedTarged(transform);
                }
            }
        }

        public void SetIsStandable(bool b)
        {
            standable = b;
            downTime = 0;
            if (!b)
            {
                // Zeroes horizontal velocity at once instead of waiting for the next Move.
                Move(Vector3.zero, false, false);
            }
        }
    }
}
