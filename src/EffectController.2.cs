using DG.Tweening;
using System;
using UnityEngine;

public class EffectController : Singleton<EffectController>
{
    [SerializeField]
    private ObjectPooling _coinUpPool2;
    [SerializeField]
    private ObjectPooling _expBonusPool;

    #region coin up
    public void SpawnCoinEffect2(Vector3 position, System.Action callback = null)
    {
        CoinUpUI coinUpUI = _coinUpPool2.GetObject(Vector3.zero, transform).GetComponent<CoinUpUI>();

        coinUpUI.Play(position);
        // A handler is added every time an object is handed out. If the pool reuses an object
        // without clearing OnCompleted, older callbacks run again, adding coins more than once.
        coinUpUI.OnCompleted += (obj) =>
        {
            _coinUpPool2.ReturnObject(obj);

            if(callback != null)
            {
                callback();
            }
        };
    }

    public void SpawnExpEffect(Vector3 position, System.Action callback = null)
    {
        ExpUpUI coinUpUI = _expBonusPool.GetObject(Vector3.zero, transform).GetComponent<ExpUpUI>();

        coinUpUI.Play(position);
        // A handler is added on every spawn, the same as for coin effects.
        coinUpUI.OnCompleted += (obj) =>
        {
            _expBonusPool.ReturnObject(obj);

            if (callback != null)
            {
                callback();
            }
        };
    }
    #endregion

}
