/*
 * Floating damage number. The setters write the text and, for a critical hit, turn it yellow and
 * 1.2 times larger. Start moves the label to a random nearby point over half a second and then
 * destroys it.
 */
using UnityEngine;
using DigitalRuby.Tween;
using Doom_Namespace;
using Spine.Unity;
using UnityEngine.UI;

public class DmgLabel : MonoBehaviour 
{
	public Text Dmg_Text;

	bool criticalHit;
	public bool CriticalHit
	{
		get
		{ 
			return criticalHit;
		}
		set
		{
			criticalHit = value;

			// Setting false does not undo the colour or scale.
			if (CriticalHit) 
			{
				Dmg_Text.color = Color.yellow;
				gameObject.transform.localScale = new Vector3 (1.2f, 1.2f, 1);
			}
		}
	}

	string dmg_Amount;
	public string Dmg_Amount
	{
		get
		{ 
			return dmg_Amount;
		}
		set
		{
			dmg_Amount = value;
			Dmg_Text.text = dmg_Amount;
		}
	}
		
	// Use this for initialization
	void Start () 
	{
		float startSpread = 1f;
		Vector3 _from = gameObject.transform.position;
		// The offsets are up to 1 unit either way on x and y, while z is fixed at 1.
		Vector3 _to = new Vector3(
			gameObject.transform.position.x + Random.Range(-startSpread, startSpread),
			gameObject.transform.position.y + Random.Range(-startSpread, startSpread),
			1);
		
		System.Action<ITween<Vector3>> _frame = t2 => 
		{
			gameObject.transform.position = t2.CurrentValue;
		};

		System.Action<ITween<Vector3>> _complete = t2 =>
		{
			Destroy(gameObject);
		};

		TweenFactory.Tween(null, _from, _to, 0.5f, TweenScaleFunctions.CubicEaseOut, _frame, _complete);
	}

	// Update is called once per frame
	void Update () 
	{

	}
}
