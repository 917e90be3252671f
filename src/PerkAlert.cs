/*
 * Shows a floating perk-name label. SpawnPerkAlert instantiates the prefab at a transform, moves
 * it under the front canvas and sets its text. Start then plays a sound, spawns a particle, tweens
 * the label one unit upward over half a second and destroys it when the tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.Tween;
using CodeStage.AntiCheat.ObscuredTypes; using DarkTonic.MasterAudio;


public class PerkAlert : MonoBehaviour {

	public Text PerkName_Text;

	private string perkName;

	/// <summary>
	/// The setter writes straight to PerkName_Text, so that reference must be assigned on the
	/// prefab before a name is set.
	/// </summary>
	public string PerkName
	{
		get
		{
			return perkName;
		}
		set
		{
			perkName = value;
			PerkName_Text.text = perkName; 
		}
	}

	// Use this for initialization
	void Start ()
	{
		float fullMoveCycle = 1f;
		Vector3 startPosition = this.gameObject.transform.position;
		// The end point keeps x and the raised y but fixes z at 1 instead of copying the starting
		// z.
		Vector3 endPosition = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y + fullMoveCycle, 1.0f);

        AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.PERK_ALERT);

	  PrefabManager.instance.SpawnGameobject(PrefabManager.instance.ElectricParticle_Prefab,this.transform, 1f);
   
    
         TweenFactory.Tween(
                        null,
                        startPosition, endPosition, 0.5f, TweenScaleFunctions.CubicEaseOut,
                        (t2) =>
                        {
                            // progress
                            this.gameObject.transform.position = t2.CurrentValue;
                        },
						(t2) =>
						{
							// The completion callback destroys the label, so each alert lasts
							// about the 0.5 second tween.
							Destroy(this.gameObject);
						}
    
    						);
}
	
	// Update is called once per frame
	void Update () {
		
	}


	public static void SpawnPerkAlert(Transform position, string text)
	{
		GameObject perkAlert = PrefabManager.instance.SpawnGameobject(PrefabManager.instance.PerkAlert_Prefab, position, 1.0f);
		// Reparenting happens after spawning, and SetParent keeps the world position by default,
		// so the label stays where it was spawned.
		perkAlert.transform.SetParent(MenuManager.instance.FrontScreenCanvas.transform);
		PerkAlert alert = perkAlert.GetComponent<PerkAlert>();

		alert.PerkName = text;
	}


}
