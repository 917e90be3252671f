/*
 * When this object is clicked, casts the mouse ray against only its own collider and places a
 * spawned demo particle at the hit point, facing along the surface normal.
 */
using UnityEngine;

public class WFX_Demo_Wall : MonoBehaviour
{
	public WFX_Demo_New demo;

	void OnMouseDown ()
	{
		RaycastHit hit = new RaycastHit();
		
		if (GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 9999f))
		{
			GameObject go = demo.spawnParticle();
			go.transform.position = hit.point;
			go.transform.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
		}
	}
}
