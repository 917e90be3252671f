/// <summary>
/// Game time as the services see it: time per frame, speed and pause.
/// </summary>
public interface ITimeService
{
	float tpf { get; }
	float Speed { get; set; }
	bool Pause { get; set; }
}
