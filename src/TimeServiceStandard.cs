/*
 * Scales Unity's frame time by a speed factor and implements pause by parking the speed in
 * unpauseSpeed while reporting 0.
 */
using UnityEngine;

/// <summary>
/// Standard ITimeService implementation
/// </summary>
public class TimeServiceStandard : ITimeService
{
    bool paused = false;
    public float Speed
    {
        get
        {
            return speed;
        }
        set
        {
            // while paused, the value is kept and applied on unpause
            if (Pause) unpauseSpeed = value; 
            else speed = value;
        }
    }

    float speed = 1.0f;

    float unpauseSpeed = 1.0f;

    public float tpf
    {
        get
        {
            // At speed 2 and a 0.016 s frame this gives 0.032.
            return speed * Time.deltaTime;
        }
    }

    public bool Pause
    {
        get
        {
            return paused;
        }
        set
        {
            // Repeated assignments of the same state are ignored, so pausing twice cannot
            // overwrite the parked speed with 0.
            if (paused != value)
            {
                paused = value;
                if (paused)
                {
                    unpauseSpeed = speed;
                    speed = 0.0f;
                } 
                else
                {
                    speed = unpauseSpeed;
                }
            }
        }
    }
    public static TimeServiceStandard FromSpeed(float speed)
    {
        // Uses the Speed setter while unpaused, so the value lands in speed.
        return new TimeServiceStandard() { Speed = speed };
    }
    private TimeServiceStandard()
    {
    }
}
