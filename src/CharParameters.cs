/*
 * Keeps experience, raised by AddExp, and a Max_health value; Awake makes the latest woken copy
 * inst.
 */
using UnityEngine;

/// <summary>
/// The player's parameters.
/// </summary>
public class CharParameters : MonoBehaviour
{
    public static CharParameters inst;
    public float Max_health = 10;
    public int exp = 0;

    void Awake()
    {
        inst = this;
    }

    public void AddExp(int e)
    {
        exp += e;
    }
}
