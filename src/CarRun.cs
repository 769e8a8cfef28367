/*
 * Makes a road car's sprite drift around a small random area: it heads toward a random point and
 * picks a new point when it gets close. A caller turns the car's lightning effect on and off.
 */
using UnityEngine;

public class CarRun : MonoBehaviour
{
    public int Level;
    public bool Check = false;

    private Transform _renderTransform;
    private Vector3 _targetPostion;
    private Vector3 _direct;
    public _2dxFX_Lightning Lightning;

    private void Awake()
    {
        // Movement is applied to the first child, not the root, so the root stays on the slot
        // position that CarRunManager gave it.
        _renderTransform = transform.GetChild(0);
        Lightning = _renderTransform.gameObject.AddComponent<_2dxFX_Lightning>();
        Lightning.enabled = false;
    }

    private void OnEnable()
    {
        GetComponentInChildren<Animator>().Play(0, 0, UnityEngine.Random.Range(0, 0.3f));

        _renderTransform.localPosition = Vector3.zero;
        RandomPostion();
        Lightning.enabled = false;
    }

    private void Update()
    {
        // While Check is true, the car stops moving and its depth ordering stops updating.
        if (Check)
        {
            return;
        }
        // _direct is the whole offset captured when the target was picked, so dividing by 3
        // reaches the target in about three seconds.
        _renderTransform.localPosition += _direct * Time.deltaTime / 3;
        if (Vector2.Distance(_renderTransform.localPosition, _targetPostion) < 0.1f)
        {
            RandomPostion();
        }

        GameHelper.OrderByZ(_renderTransform);
    }

    void RandomPostion()
    {
        _targetPostion = new Vector3(UnityEngine.Random.Range(-0.35f, 0.35f), UnityEngine.Random.Range(-0.2f, 0.2f));
        _direct = _targetPostion - _renderTransform.localPosition;
    }

    public void ActiveLighting()
    {
        Lightning.enabled = true;
        EffectPool.Pool.Spawn(EffectPool.Instance.EffectSuperCar.transform).position = transform.position + Vector3.up / 2;
    }

    public void DeactiveLighting()
    {
        if (Lightning.enabled)
        {
            Lightning.enabled = false;
        }
    }
}
