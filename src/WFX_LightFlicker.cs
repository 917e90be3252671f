/*
 * Toggles the required Light forever, holding each state at least time seconds; the frame that
 * crosses zero discards its overshoot before the timer resets.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour
{
	private float timer;
	public float time = 0.05f;
	
	void Start()
	{
		timer = time;
		StartCoroutine("Flicker");
	}

	IEnumerator Flicker()
	{
		while (true)
		{
			GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
			
			do
			{
				timer -= Time.deltaTime;
				yield return null;
			} while (timer > 0f);
			
			timer = time;
		}
	}
}
