using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    Transform _transform;
    [SerializeField] float _speed = 100;
    // Use this for initialization
    void Start()
    {
        _transform = this.transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Adds _speed * 100 degrees about Z every frame; the default of 100 gives 10000.
        _transform.eulerAngles += Vector3.forward * _speed * 100;
    }
}
