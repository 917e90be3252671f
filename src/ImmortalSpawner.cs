using UnityEngine;

public class ImmortalSpawner : MonoBehaviour {

    public GameObject immortalsPrefab; // prefab of immortal game object, set in unity inspector

    /// <summary>
    /// Static flag, so the prefab is spawned once per app run even when this scene reloads.
    /// </summary>
    private static bool immortalsSpawned = false;

    //unity messages:

    private void Awake()
    {
        if (!immortalsSpawned)
        {
            Instantiate(immortalsPrefab, Vector3.zero, Quaternion.identity);
            immortalsSpawned = true;
        }
        Destroy(this.gameObject);
    }

}
