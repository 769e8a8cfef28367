/*
 * Keeps a static SpawnPool, created in Awake, and spawns the tap effect prefab from it at a given
 * world position.
 */
using UnityEngine;
using PathologicalGames;

public class EffectPool : MonoBehaviour
{
    public static SpawnPool Pool;
    public static EffectPool Instance;
    public GameObject EffectSuperCar;
    public GameObject X2TextEffect;
    public GameObject TapEffect;

    private void Awake()
    {
        Instance = this;
        Pool = gameObject.AddComponent<SpawnPool>();
    }
    public void SpawnTapEffect(Vector3 pos)
    {
        var effect = Pool.Spawn(TapEffect.transform);
        effect.position = pos;
    }
}
