// Stand-in for the War FX demo controller (WFX_Demo_New, global namespace): WFX_Demo_Wall asks it for a particle.
using UnityEngine;

public class WFX_Demo_New : MonoBehaviour
{
	// The particle effect prefab the demo spawns.
	public GameObject particle;

	public GameObject spawnParticle()
	{
		GameObject copy = Instantiate(particle);
		Debug.Log("WFX_Demo_New spawned " + copy.name);
		return copy;
	}
}
