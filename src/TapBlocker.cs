using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows this object for a set time to catch taps, then hides itself.
/// </summary>
public class TapBlocker : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private IEnumerator Wait(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        gameObject.SetActive(false);
    }

    public void ShowTapBlocker(float waitSeconds)
    {
        gameObject.SetActive(true);
        // The coroutine runs on this object, so disabling it early cancels the hide. Calling again
        // replaces the running timer, so the blocker stays for the latest time asked.
        StopAllCoroutines();
        StartCoroutine(Wait(waitSeconds));
    }
}
