/*
 * Despawns a UI effect into UiPool after more than _liveTime seconds since enable, first
 * re-parenting it under the pool's own transform.
 */
using UnityEngine;

public class AutoDespawnUiEffect : MonoBehaviour
{
    float _startTime = 1;
    [SerializeField] float _liveTime = 1;
    void OnEnable()
    {
        _startTime = Time.time;
    }
    void Update()
    {
        if (Time.time - _startTime > _liveTime)
        {
            transform.SetParent(UiPool.Pool.transform);
            UiPool.Pool.Despawn(this.transform);
        }
    }
}
