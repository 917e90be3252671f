// Stand-in for the Unity engine's audio mixer (UnityEngine.Audio): a plain asset holder, no sound device.
namespace UnityEngine.Audio
{
	public class AudioMixer : Object { }
}
