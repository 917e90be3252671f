using UnityEngine;

public class ServicesInitializer : MonoBehaviour {
    void Awake()
    {
        // the registered ITimeService can be wrapped by an ITimeService decorator
        Services.Initialize();
        // Must come after Initialize, which would otherwise replace this with the null service.
        Services.RegisterGameTime(TimeServiceStandard.FromSpeed(1.0f));
    }
}
