using UnityEngine;

/// <summary>
/// Stores a limb's joint while the ragdoll is off and rebuilds it when the ragdoll comes alive.
/// </summary>
public class CharacterJointDisabler : MonoBehaviour
{
    private Rigidbody connectedBody;

    public void CopyValuesAndDestroyJoint(CharacterJoint joint)
    {
        connectedBody = joint.connectedBody;
        Destroy(joint);
    }

    public void CreateJointAndDestoryThis()
    {
        gameObject.AddComponent<CharacterJoint>().connectedBody = connectedBody;
        Destroy(this);
    }
}
