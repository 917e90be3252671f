using UnityEngine;

/// <summary>
/// a time tool to fire an event
/// after eplasing a set time.
/// You should set the time and subscibe to 
/// the event.
/// Timer should be part of a mono object.
/// default delegate is void Timer.TimeDelegate();
/// </summary>
public class Timer
{

	#region PROPERTIES

	/// <summary>
	/// The time since the last call.
	/// </summary>
	private float remainingTime;

	/// <summary>
	/// The time after which to raise the event.
	/// </summary>
	private float timeToTime;

	/// <summary>
	/// The time will point to the next time.
	/// </summary>
	private float nextTime;

	/// <summary>
	/// The mono.
	/// </summary>
	private MonoBehaviour mono;

	/// <summary>
	/// use timeSinceStartup if setted true.
	/// </summary>
	/// <value><c>true</c> if real time; otherwise, <c>false</c>.</value>
	private bool realTime;
	#endregion

	#region CONSTRUCTORS

	/// <summary>
	/// Initializes a new instance of Timer class.
	/// </summary>
	public Timer() {}
	#endregion

	#region DELEGATES

	public delegate void TimeDelegate();
	
	#endregion

	#region EVENTS

	/// <summary>
	/// The TimeIsUp event.
	/// Fired when remaining time equals 0.
	/// </summary>
	public event TimeDelegate TimeIsUpEvent;
	#endregion

	#region FIELDS

	private bool active = true;

	private bool autoOff = true;

	#endregion

	#region ACCESSORS

	public float RemainingTime {
		get { return remainingTime; }
	}

	public void LoadRemainingTime(float time) {
		if (RealTime) {
			// Real-time mode needs an absolute deadline. Scaled mode only counts down remaining
			// time.
			nextTime = UnityEngine.Time.realtimeSinceStartup + time;
			remainingTime = time;
		} else {
			remainingTime= time;
		}
	}

	public float Time {
		get { return timeToTime; }
		set { timeToTime = value; ResetTime(); }
	}

	public bool Active {
		get { return active; }
		// Reactivating sets the real-time deadline a full period ahead. It is also set when
		// RealTime is false, where it goes unused.
		set { bool beforeAct = active; this.active = value;
			if (active && !beforeAct ) {
				nextTime = UnityEngine.Time.realtimeSinceStartup + timeToTime;
			}
            if ( UpdatingMono != null )
            UpdatingMono.enabled = this.active;
		}
    }


	/// <summary>
	/// Monobehaviour to use as nested Update method.
	/// If you use tpf of another monobehaviour, code it to take
	/// advantage of its .enabled variable
	/// </summary>
	/// <value>The updating mono.</value>
	public MonoBehaviour UpdatingMono {
		get { return mono; }
		// Assigning null throws here. The enabled state of mono mirrors Active from then on.
		set { mono = value; mono.enabled = Active;}
	}

	public bool AutoOff {
		get { return autoOff; }
		set { autoOff = value; }
	}


	/// <summary>
	/// Use realtimeSinceStartup if set to true.
	/// </summary>
	public bool RealTime {
		get { return realTime; }
		set { realTime = value; }
	}
	#endregion

	#region METHODS

	/// <summary>
	/// This should not be invoked diectly!
	/// Invoked automatically from the updating mono behaviour
	/// which the object is bound to.
	/// </summary>
	public void Update (float tpf)
	{
		if (!Active) {
			return;
		}
		if (RealTime) {
			// Real time ignores tpf and reads the clock, so it keeps running while the game is
			// paused.
			remainingTime = nextTime - UnityEngine.Time.realtimeSinceStartup;
		} else {
			remainingTime -= tpf;
		}

		if (remainingTime <= 0)
		{
			if (RealTime) {
				// Overshoot carries into the next period. For example, a 5 s period that is 0.2 s
				// late leaves 4.8 s remaining.
				nextTime += timeToTime;
				remainingTime += timeToTime;
			} else {
				remainingTime += timeToTime;
			}

		// occurs the event only if at least one personel
		// is suscribed to this.
			
		if (AutoOff) {
				// Deactivated before the event is raised, so a handler can set Active back to true
				// to restart the timer.
				Active = false;
			}
			if(TimeIsUpEvent != null){
				TimeIsUpEvent();
			}
			

		}
	}
	
	/// <summary>
	/// Resets remaining time.
	/// </summary>
	public void ResetTime() {
		if (RealTime) {
			nextTime = UnityEngine.Time.realtimeSinceStartup + timeToTime;
			remainingTime = timeToTime;
		} else {
			remainingTime = timeToTime;
		}
	}


	/// <summary>
	/// Remap the time while keeping the remaining time ratio.
	/// In some cases may be opportune to change active state 
	/// after this call to reflect remaining time change.
	/// </summary>
	public void RemapTime(float newTime) {
		if (RealTime) {
			float startTime = nextTime - timeToTime;
			timeToTime = newTime;
			nextTime = startTime + timeToTime;

			// Skips whole periods already past, so the deadline ends up in the future. A newTime
			// of 0 or less never ends this loop.
			while (nextTime <= UnityEngine.Time.realtimeSinceStartup) {
				nextTime += timeToTime;
			}
			remainingTime = nextTime - UnityEngine.Time.realtimeSinceStartup;

		} else {
		float oldTime;

			//beware
			if (Time != 0) {
				oldTime = Time;
			} else {
				oldTime = 1.0f;
				Debug.LogWarning("Beware: Time was ZERO!");
			}

			// Keeps the same fraction remaining. For example, 2 s left of 4 s remapped to 10 s
			// gives 5 s.
			float newRemainingTime = remainingTime * (newTime / oldTime);
			timeToTime = newTime;
			remainingTime = newRemainingTime;
		}
	}
	#endregion
}
