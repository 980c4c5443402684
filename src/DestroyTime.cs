using UnityEngine;

public class DestroyTime : MonoBehaviour
{

    public float Dtime;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, Dtime);
    }

}
