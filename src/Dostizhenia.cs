/*
 * Counts killed people; Awake makes the latest woken copy inst.
 */
using UnityEngine;

/// <summary>
/// Achievements.
/// </summary>
public class Dostizhenia : MonoBehaviour
{
    public static Dostizhenia inst;
    public int KilledPeople = 0;

    void Awake()
    {
        inst = this;
    }
}
