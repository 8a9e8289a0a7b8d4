using UnityEngine;

/// <summary>
/// Marks a quest vehicle, which the player cannot enter.
/// </summary>
public class QuestMoveToPoint : MonoBehaviour
{
}
