using UnityEngine;

public class FollowArrow : MonoBehaviour
{
    public GameObject FollowingObject; // объект за коим будет следовать
    public Vector3 offset; // смещение от объекта в позиции
    public float speed; // скорость следования
    public float speedRot; // скорость поворота


    public bool rot;


    void Awake()
    {// при заупске перемещаем на ожидаемую позицию
        this.transform.position = FollowingObject.transform.position;

    }

    void Update()
    {
        Vector3 go = FollowingObject.transform.position + offset;
        gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, go, Time.deltaTime * speed);

        if (rot)
        {
            gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, FollowingObject.transform.rotation, Time.deltaTime * speedRot);
        }
    }
}
