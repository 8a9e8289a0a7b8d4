using UnityEngine;

/// <summary>
/// Marks a pedestrian who attacks the player; killing one counts as an achievement.
/// </summary>
public class AttakeOnPlayer : MonoBehaviour
{
}
