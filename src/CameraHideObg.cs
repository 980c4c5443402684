using UnityEngine;

public class CameraHideObg : MonoBehaviour
{
    private Transform tr;
    private Transform temptr;
   

    // Дополнительный стандартный материал
    public Material normal;
    // Дополнительный прозрачный материал
    public Material opacity;



    private void Update()
    {
    }
}
