/*
 * Keeps a static handle to the first Immortals object to wake, reachable through Instance; a later
 * one only logs an error, and OnDestroy clears the handle.
 */
using UnityEngine;

public class Immortals : MonoBehaviour
{
    private static Immortals instance = null;
    public static Immortals Instance { get { return instance; } private set { instance = value; } }

    //unity messages

    private void Awake()
    {
        if (!Instance) Instance = this;
        else Debug.LogError("Just one instance of Immortals may exist!");
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    //public methods 

    public void CleanBeforeLevelLoad()
    {
    }

}
