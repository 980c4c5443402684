using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Look At CS")]

public class SmoothLookAt : MonoBehaviour
{

    public Transform target;
    private Transform _myTransform;

    public float damping = 6.0f;

    void Awake()
    {//Получаю свой Transform один раз при инициализации. Поскольку обращаться к свойству transform - затратная операция, необходимо по возможности за обращаться к нему минимальное количество раз.
        _myTransform = transform;
    }

    void Update()
    {


        if (target && (target.position - _myTransform.position) != new Vector3(0, 0, 0))
        {
            Quaternion rotation = Quaternion.LookRotation(target.position - _myTransform.position);
            _myTransform.rotation = Quaternion.Slerp(_myTransform.rotation, rotation, Time.deltaTime * damping);
        }
    }
}
