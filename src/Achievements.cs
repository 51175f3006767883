/*
 * Keeps reported achievement ids in a set, each once, and logs every report; Awake sets the static
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class Achievements : MonoBehaviour
{
    public static Achievements instance;

    public HashSet<string> reported = new HashSet<string>();

    void Awake()
    {
        instance = this;
    }

    public void reportAchievement(string id)
    {
        reported.Add(id);
        Debug.Log("Achievement reported: " + id);
    }
}
