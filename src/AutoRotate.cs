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
        // Turns _speed degrees a second about Z; the default of 100 gives 100 a second.
        _transform.eulerAngles += Vector3.forward * _speed * Time.deltaTime;
    }
}
