/*
 * Global access point that hands out pooled copies of a selection-marker prefab. It returns them
 * to a SpawnPool that it adds to itself in Awake.
 */
using PathologicalGames;
using UnityEngine;

public class SelectObjectController : MonoBehaviour
{
	public static SelectObjectController Instance;

	[HideInInspector]
    public SpawnPool Pool;

	public GameObject SelectObjPrefab;

	private void Awake()
	{
		Instance = this;

		SelectObjPrefab.SetActive(false);
        Pool = gameObject.AddComponent<SpawnPool>();
	}

	public Transform GetSelectObject()
    {
		var t = Pool.Spawn(SelectObjPrefab.transform);
		t.localScale = Vector3.one;
		// Spawned copies are activated here, because the prefab itself was deactivated in Awake.
		t.gameObject.SetActive(true);
		return t;
    }

	public void RemoveSelectObject(Transform t)
    {
		// Transforms that this pool did not spawn, or has already despawned, are ignored.
		if (Pool.IsSpawned(t))
        {
			Pool.Despawn(t);
        }
    }
}
