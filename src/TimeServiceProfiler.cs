// decorator for profiling
public class TimeServiceProfiler : ITimeService
{
    ITimeService wrapee;
    string label ;
    /// <summary>
    /// Built only through FromService, which takes the label used for every timing entry.
    /// </summary>
    private TimeServiceProfiler(string label, ITimeService service)
    {
        wrapee = service;
        this.label = label;
    }
    public static TimeServiceProfiler FromService(string label, ITimeService wrapee)
    {
        return new TimeServiceProfiler(label, wrapee);
    }

    public float tpf
    {
        get
        {
            // Times each read of the wrapped tpf under label in the shared SimpleProfiler, then
            // logs every accumulated entry, so each read produces a full Print.
            SimpleProfiler.Instance.MarkStart(label);
            var ret = wrapee.tpf;
            SimpleProfiler.Instance.MarkEnd(label);
            SimpleProfiler.Instance.Print();
            return ret;
        }
    }
    /// <summary>
    /// Speed and Pause are forwarded untimed.
    /// </summary>
    public float Speed
    {
        get
        {
            return wrapee.Speed;
        }
        set
        {
            wrapee.Speed = value;
        }
    }
    public bool Pause
    {
        get
        {
            return wrapee.Pause;
        }
        set
        {
            wrapee.Pause = value;
        }
    }
}
