/*
 * Flies pooled particle effects for coins, gems and experience from a world position to the
 * matching menu icon, then stops emission and returns each instance to the SpawnPool added in
 * Awake. Awake must run before any spawn method, since they all use Pool and callers reach this
 * object through the static Instance. On arrival each effect invokes the caller's callback, and
 * SpawnGems uses that callback to credit GameController's gem total.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using System.Collections.Generic;
using System;

public class EffectController : MonoBehaviour
{
    public static EffectController Instance;
    public PathologicalGames.SpawnPool Pool;

    [SerializeField] Transform _coinEffect;
    [SerializeField] Transform _coinEffect2;
    [SerializeField] Transform _gemEffect;
    [SerializeField] Transform _expEffect;

    /// <summary>
    /// Targets are read as world positions when each tween is created, so an icon that moves
    /// mid-flight is not followed.
    /// </summary>
    [SerializeField] Transform _menuCoinIconTrans;
    [SerializeField] Transform _menuExpIconTrans;
    [SerializeField] Transform _menuGemIconTrans;

    private void Awake()
    {
        Instance = this;
        Pool = gameObject.AddComponent<SpawnPool>();
    }

    /// <summary>
    /// Spawns the coin effect.
    /// </summary>
    /// <param name="startPosition">Start position.</param>
    /// <param name="onComplete">On complete.</param>
    public void SpawnCoinEffect(Vector3 startPosition, Action onComplete)
    {
        var coin = Pool.Spawn(_coinEffect);
        coin.position = startPosition;
        var ps = coin.GetComponent<ParticleSystem>();
        ps.Clear();
        ps.Play();
        // onComplete is invoked without a null check, so callers must pass a delegate;
        // SetUpdate(true) keeps the flight running while Time.timeScale is zero.
        coin.DOMove(_menuCoinIconTrans.position, 1f).OnComplete(delegate ()
        {
            coin.GetComponent<ParticleSystem>().Stop();
            // Stop halts emission only, so waiting before Despawn lets particles already emitted
            // finish instead of vanishing with the recycled instance.
            DOVirtual.DelayedCall(1f, delegate ()
            {
                Pool.Despawn(coin);
            });
            onComplete();
        }).SetUpdate(true);
    }

    public void SpawnCoinEffect2(Vector3 startPosition, Action onComplete)
    {
        // Jitter of up to 0.3 on x and y, plus the 0–0.1 s spawn delay, keeps coins launched
        // together from overlapping; the closure below captures the jittered value.
        startPosition += new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(-0.3f, 0.3f));
        DOVirtual.DelayedCall(UnityEngine.Random.Range(0f, 0.1f), delegate ()
        {
            var coin = Pool.Spawn(_coinEffect2);
            coin.position = startPosition;
            var ps = coin.GetComponent<ParticleSystem>();
            ps.Clear();
            ps.Play();
            List<Vector3> paths = new List<Vector3>();
            paths.Add(startPosition);
            // A random midpoint up to 2 units sideways and 1 vertically bends the Catmull-Rom
            // curve: start (0,0) with offset (1.5,-0.4) passes through (1.5,-0.4) before heading
            // to the icon.
            paths.Add(startPosition + new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-1f, 1f)));
            paths.Add(_menuCoinIconTrans.position);
            // Scale starts at zero and pops to 1 over 0.3 s with OutBack overshoot while the path
            // tween runs.
            coin.localScale = Vector3.zero;
            coin.DOScale(1, 0.3f).SetEase(Ease.OutBack);
            // With SetSpeedBased the 6 is units per second, not a duration, so farther icons take
            // longer; SetDelay adds another 0–0.2 s stagger.
            coin.DOPath(paths.ToArray(), 6, PathType.CatmullRom, PathMode.Full3D).OnComplete(delegate ()
            {
                onComplete();
                coin.GetComponent<ParticleSystem>().Stop();
                DOVirtual.DelayedCall(0.5f, delegate ()
                {
                    Pool.Despawn(coin);
                });
            }).SetSpeedBased().SetUpdate(true).SetDelay(UnityEngine.Random.Range(0f, 0.2f)).SetEase(Ease.InOutSine);
        });
    }

    public void SpawnGemEffect(Vector3 startPosition, Action onComplete)
    {
        startPosition += new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(-0.3f, 0.3f));
        DOVirtual.DelayedCall(UnityEngine.Random.Range(0f, 0.1f), delegate ()
        {
            var coin = Pool.Spawn(_gemEffect);
            coin.position = startPosition;
            var ps = coin.GetComponent<ParticleSystem>();
            ps.Clear();
            ps.Play();
            List<Vector3> paths = new List<Vector3>();
            paths.Add(startPosition);
            paths.Add(startPosition + new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-1f, 1f)));
            paths.Add(_menuGemIconTrans.position);
            coin.localScale = Vector3.zero;
            coin.DOScale(1, 0.3f).SetEase(Ease.OutBack);
            coin.DOPath(paths.ToArray(), 6, PathType.CatmullRom, PathMode.Full3D).OnComplete(delegate ()
            {
                // Unlike the coin paths, a null onComplete is allowed here, which SpawnGems relies
                // on for the six gems that carry no callback.
                if (onComplete != null)
                    onComplete();
                coin.GetComponent<ParticleSystem>().Stop();
                DOVirtual.DelayedCall(0.5f, delegate ()
                {
                    Pool.Despawn(coin);
                });
            }).SetSpeedBased().SetUpdate(true).SetDelay(UnityEngine.Random.Range(0f, 0.2f)).SetEase(Ease.InOutSine);
        });
    }

    /// <summary>
    /// Seven gems fly in total from position; only the last one spawned adds numGem, and it may
    /// not be the last to arrive because of the random delays.
    /// </summary>
    public void SpawnGems(int numGem, Vector3 position)
    {
        for (int i = 0; i < 6; i++)
        {
            SpawnGemEffect(position, null);
        }
        SpawnGemEffect(position, delegate ()
        {
            GameController.Instance.TotalGem += numGem;
        });
    }

    /// <summary>
    /// Behaves like the overload above, then runs callBack after the gem total is updated, skipping
    /// it when null.
    /// </summary>
    public void SpawnGems(int numGem, Vector3 position, Action callBack)
    {
        for (int i = 0; i < 6; i++)
        {
            SpawnGemEffect(position, null);
        }
        SpawnGemEffect(position, delegate ()
        {
            GameController.Instance.TotalGem += numGem;
            if (callBack != null)
                callBack();
        });
    }

    public void SpawnExpEffect(Vector3 startPosition, Action onComplete)
    {
        var exp = Pool.Spawn(_expEffect);
        exp.position = startPosition;
        var ps = exp.GetComponent<ParticleSystem>();
        ps.Clear();
        ps.Play();
        // Experience arrives in 0.3 s rather than the coin's 1 s, and onComplete must again be
        // non-null.
        exp.DOMove(_menuExpIconTrans.position, 0.3f).OnComplete(delegate ()
        {
            exp.GetComponent<ParticleSystem>().Stop();
            DOVirtual.DelayedCall(1f, delegate ()
            {
                Pool.Despawn(exp);
            });
            onComplete();
        }).SetUpdate(true);
    }
}
