using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays gradually changing values for any integer or float.
/// </summary>
[RequireComponent(typeof(UnityEngine.UI.Text))]
public class UI_GradualCounter : MonoBehaviour
{
	#region Fields
	private Text label = null;

	/// <summary>
	/// The speed at which to countup to the actual value.
	/// </summary>
	public float gradualSpeed = 1;

	private float startValue = 0;
	private float endValue = 0;

	private float t = 0;
	/// <summary>
	/// The sentinel differs from any first value, so the first assignment always updates the label.
	/// </summary>
	private float valueIntern = -999.9f;
	#endregion

	#region Properties
	private Text Label {
		get {
			if (this.label == null) {
				this.label = GetComponent<Text>();
			}
			return this.label;
		}
	}

	/// <summary>
	/// Activates the gradual animation.
	/// </summary>
	/// <value><c>true</c> if target target should only be updated with some gradual effect; otherwise, <c>false</c>.</value>
	public bool Animate { get; set; }

	/// <summary>
	/// If true the label value will be rounded to closest integer value.
	/// </summary>
	public bool LabelRoundedToInt { get; set; }

	private float ValueIntern {
		get { return valueIntern; }
		set { 
			if (value != valueIntern) {
				valueIntern = value;
				if (LabelRoundedToInt) {
					Label.text = "" + Mathf.RoundToInt(valueIntern);
				} else {
					Label.text = string.Format("{0:N2}", valueIntern);
				}
			}
		}
	}


	/// <summary>
	/// Sets the counter value. If gradual activated the counter will displays the actual value
	/// after gradual display.
	/// </summary>
	/// <value>The value.</value>
	public float Value { 
		get { return ValueIntern; }
		set { 
			// Compares against the displayed value, so setting a new target in the middle of an
			// animation restarts it from where the label currently is.
			if (value != ValueIntern) {
			//the value is now different
				if (Animate) {
					startValue = ValueIntern;
					endValue = value;
					t = 0;
					enabled = true;
				} else {
					ValueIntern = value;
				}
			}
		}
	}
	#endregion

	#region LifeCycle

	void Start() {
		Animate = true;
		// Update only runs while a gradual change is pending. Value re-enables it.
		enabled = false;
	}

	/// <summary>
	/// Gradual update only.
	/// </summary>
	void Update () {
		// A gradualSpeed of 1 finishes in about one second of game time.
		t += Services.GameTime.tpf * gradualSpeed;
		ValueIntern = Mathf.Lerp(startValue, endValue, t);
		if (t >= 1) {
			t = 0;
			// Snaps to the exact target, because Lerp at t just over 1 is clamped but the last
			// step may have been skipped.
			ValueIntern = endValue;
			enabled = false;
		}
	}
	#endregion
}
