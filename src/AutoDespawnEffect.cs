/*
 * Returns the object to EffectPool after more than _liveTime seconds active; OnEnable restarts the
 * timer each time it is enabled.
 */
using UnityEngine;

public class AutoDespawnEffect : MonoBehaviour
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
            EffectPool.Pool.Despawn(this.transform);
        }
    }
}
