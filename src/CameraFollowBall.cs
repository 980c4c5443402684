/*
 * Each frame, after other updates, puts the camera distance units behind the target along world -Z
 * and eases its height toward the target's height plus height by heightDamping * Time.deltaTime of
 * the gap. It then turns the camera toward the target.
 */
using UnityEngine;

public class CameraFollowBall : MonoBehaviour
{

    public Transform target;
    public float distance = 10.0f;
    public float height = 3.0f;
   
    public float heightDamping = 2.0f;


    void LateUpdate()
    {
        if (!target)
        {
            return;
        }

        // Вычисляем нашу высоту
        float wantedHeight = target.position.y + height;
      
        float currentHeight = transform.position.y;
      
        // Опускаю камеру
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);     
        
        //Задаю позицию камеры
        transform.position = target.position;
      
        // Сдвигаю камеру назад относительно цели
        transform.position -= Vector3.forward * distance;
      
        // При этом высота камеры остается прежней
        Vector3 TempPos = transform.position;
        TempPos.y = currentHeight;
        transform.position = TempPos;
        // Aiming at a point that shares the camera's own x avoids any sideways turn, so the camera
        // only tilts up or down.
        transform.LookAt(new Vector3(transform.position.x,
                        target.position.y, target.position.z));
    }

}
