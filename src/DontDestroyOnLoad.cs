/*
 * Keeps its GameObject alive across scene loads, starting from Awake.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

}
