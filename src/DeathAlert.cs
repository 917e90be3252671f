/*
 * Shows a blood overlay and plays medic and heartbeat sounds while the player's HealthLeft is
 * above 0 and at most 0.25. Damage, healing and death events all funnel into DamageSuffered, so
 * the alert appears and clears as health changes. MedicPlayed keeps the sounds to once per
 * low-health spell.
 */
using UnityEngine;
using DigitalRuby.Tween;
using GUIAnimator;
using TrueSync;
using Doom_Namespace;
using UnityEngine.UI;

public class DeathAlert : MonoBehaviour 
{
	public Image Blood_Image;

	public bool MedicPlayed = false;
	
	public void OnEnable()
	{		
		PlayerManager.instance.OnDamageInflictedToDoom += DamageSufferedDamage;
		PlayerManager.instance.HealthAddedToDoom += DamageSufferedMedik;

		PlayerManager.instance.OnDoomDead += DamageSuffered;
	}

	public void OnDisable()
	{
		PlayerManager.instance.OnDamageInflictedToDoom -= DamageSufferedDamage;
		PlayerManager.instance.HealthAddedToDoom -= DamageSufferedMedik;

		PlayerManager.instance.OnDoomDead -= DamageSuffered;
	}

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{

	}
		
	public void DamageSufferedMedik(int _amount, MEDIKIT_TYPE _medikitType)
	{
		DamageSuffered ();
	}

	public void DamageSufferedDamage(DamageInfo dmgInfo)
	{		
		DamageSuffered ();
	}

	public void DamageSuffered()
	{
		if (PlayerManager.instance.Player != null) 
		{			
			// Example: 0.2 shows the alert, while 0.3 or 0 clears it and resets the latch so the
			// sounds can play again on the next drop.
			if ((((float)PlayerManager.instance.Player.HealthLeft) <= 0.25) && ((float)PlayerManager.instance.Player.HealthLeft)>0) 
			{
				if (!MedicPlayed) 
				{
					AudioManager.instance.PlaySound (AudioManager.AUDIO_ID.MEDIC);
					AudioManager.instance.PlaySound (AudioManager.AUDIO_ID.HEART_BEAT);
					MedicPlayed = true;
				}

				Blood_Image.gameObject.SetActive (true);
			}
			else 
			{
				MedicPlayed = false;
				AudioManager.instance.HeartBeat.Stop ();
				Blood_Image.gameObject.SetActive (false);
			}
		}
		else 
		{
			MedicPlayed = false;
			AudioManager.instance.HeartBeat.Stop ();
			Blood_Image.gameObject.SetActive (false);
		}
	}
}
