using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes this object's transform (the camera) by small random offsets for a short time, then puts
/// it back where it was.
/// </summary>
public class CameraShake : MonoBehaviour
{
	public float Duration = 0.25f;
	public float Magnitude = 10f;

	private float shakeTimeLeft;
	private Vector3 originalPosition;

	public void Shake()
	{
		Debug.Log("Camera shake");
		// A shake during a shake only restarts the time, so the original position is kept.
		if (shakeTimeLeft <= 0f)
		{
			originalPosition = transform.localPosition;
			shakeTimeLeft = Duration;
			StartCoroutine(ShakeCoroutine());
		}
		else
		{
			shakeTimeLeft = Duration;
		}
	}

	IEnumerator ShakeCoroutine()
	{
		while (shakeTimeLeft > 0f)
		{
			transform.localPosition = new Vector3(originalPosition.x + Random.Range(-Magnitude, Magnitude), originalPosition.y + Random.Range(-Magnitude, Magnitude), originalPosition.z);
			yield return null;
			shakeTimeLeft -= Time.deltaTime;
		}
		transform.localPosition = originalPosition;
	}

	void OnDisable()
	{
		// Deactivation stops the coroutine, so the position is put back here.
		if (shakeTimeLeft > 0f)
		{
			shakeTimeLeft = 0f;
			transform.localPosition = originalPosition;
		}
	}
}
