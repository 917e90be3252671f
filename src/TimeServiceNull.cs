/*
 * An ITimeService that reports zero time per frame, zero speed and never paused, and ignores every
 * assignment; Services installs it when null is registered.
 */
using UnityEngine;

// null implementation of time service
public class TimeServiceNull : ITimeService
{
    private TimeServiceNull()
    {
    }

    public float tpf
    {
        get
        {
            return 0.0f;
        }
    }
    public float Speed
    {
        get
        {
            return 0.0f;
        }
        set
        {
        }
    }
    public bool Pause
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    public static TimeServiceNull Create()
    {
        return new TimeServiceNull();
    }
}
