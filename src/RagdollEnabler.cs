/*
 * Keeps a character's ragdoll dormant until ActivateRagdoll is called. Awake gives every child
 * Rigidbody continuous dynamic collision, makes each jointed bone kinematic with its collider off,
 * and hands each CharacterJoint to a CharacterJointDisabler holding its values; the root also
 * loses gravity and collision. ActivateRagdoll reverses this by restoring physics on the root and
 * the bones and rebuilding the joints, then returns the root Rigidbody.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RagdollEnabler : MonoBehaviour
{

    private List<CharacterJointDisabler> _jointDisablers;



    private void Awake()
    {
        Rigidbody[] allRigidbodies = GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < allRigidbodies.Length; i++)
        {
            allRigidbodies[i].collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }

        CharacterJoint[] cj = transform.GetComponentsInChildren<CharacterJoint>();
        _jointDisablers = new List<CharacterJointDisabler>();
        for (int i = 0; i < cj.Length; i++)
        {
            cj[i].GetComponent<Collider>().enabled = false;
            cj[i].GetComponent<Rigidbody>().isKinematic = true;
            var jd = cj[i].gameObject.AddComponent<CharacterJointDisabler>();
            jd.CopyValuesAndDestroyJoint(cj[i]);

            _jointDisablers.Add(jd);
        }

        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Collider>().enabled = false;
    }
  


    public Rigidbody ActivateRagdoll()
    {
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Collider>().enabled = true;
        // Clears every constraint so the body can tumble freely.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;


        for (int i = 0; i < _jointDisablers.Count; i++)
        {

            _jointDisablers[i].GetComponent<Collider>().enabled = true;
            _jointDisablers[i].GetComponent<Rigidbody>().isKinematic = false;
            _jointDisablers[i].CreateJointAndDestoryThis();
        }

        return GetComponent<Rigidbody>();
    }
}
