/*
 * Wraps another ITimeService and forwards every property to it, logging each read and each change
 * through Debug.Log.
 */
using UnityEngine; // only for logging

// decorator for debug 
public class TimeServiceDebug : ITimeService
{
    ITimeService wrapee;
    private TimeServiceDebug(ITimeService service)
    {
        wrapee = service;
    }
    public static TimeServiceDebug FromTimeService(ITimeService wrapee)
    {
        return new TimeServiceDebug(wrapee);
    }

    public float tpf
    {
        get
        {
            Debug.Log("TimeServiceDebug - tpf: " + wrapee.tpf);
            return wrapee.tpf;
        }
    }
    public float Speed
    {
        get
        {
            Debug.Log("TimeServiceDebug - Speed: " + wrapee.Speed);
            return wrapee.Speed;
        }
        set
        {
            var oldSpeed = wrapee.Speed;
            wrapee.Speed = value;
            // The new value is read back from the wrapped service, so the log shows what it kept:
            // around a paused TimeServiceStandard, setting 2 logs from 0 to 0, since the value
            // waits for unpause.
            Debug.Log("TimeServiceDebug - Speed Set from: " + oldSpeed + ", to: " + wrapee.Speed);
        }
    }
    public bool Pause
    {
        get
        {
            Debug.Log("TimeServiceDebug - Pause: " + wrapee.Pause);
            return wrapee.Pause;
        }
        set
        {
            var oldPause = wrapee.Pause;
            wrapee.Pause = value;
            Debug.Log("TimeServiceDebug - Pause Set from: " + oldPause + ", to: " + wrapee.Pause);
        }
    }
}
