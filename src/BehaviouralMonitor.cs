using System;

/// <summary>
/// Subclasses report through the protected Trigger methods, because these events can only be raised
/// inside this class.
/// </summary>
public abstract class BehaviouralMonitor
{
    public event Action PlayerFineEvent;
    public event Action PlayerSuspiciousEvent;
    public event Action PlayerCheaterEvent;
    // if there is some error in algo (call by CheckPlayerBehaviour)
    public event Action<string> CheckFailedEvent;

    // checks the player and raises one of the events
    public abstract void CheckPlayerBehaviour();

    // base class, AlwaysFine gives an implementation that always reports fine:
    protected BehaviouralMonitor() { }
    public static BehaviouralMonitor AlwaysFine()
    {
        return new AlwaysFineBehaviouralMonitor();
    }
    class AlwaysFineBehaviouralMonitor : BehaviouralMonitor
    {
        public AlwaysFineBehaviouralMonitor() { }
        public override void CheckPlayerBehaviour()
        {
            TriggerPlayerFineEvent();
        }
    }
    // usefull methods:

    protected void TriggerPlayerFineEvent()
    {
        // The null checks let a check run when nothing is subscribed.
        if (PlayerFineEvent != null) PlayerFineEvent();
    }
    protected void TriggerPlayerSuspiciousEvent()
    {
        if (PlayerSuspiciousEvent != null) PlayerSuspiciousEvent();
    }
    protected void TriggerPlayerCheaterEvent()
    {
        if (PlayerCheaterEvent != null) PlayerCheaterEvent();
    }
    protected void TriggerCheckFailedEvent(string error)
    {
        if (CheckFailedEvent != null) CheckFailedEvent(error);
    }
}
