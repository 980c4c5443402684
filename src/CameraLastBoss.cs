/*
 * Eases the camera toward whichever of CamPoints lies nearest the player and keeps it aimed at the
 * midpoint between the player and a centre object.
 */
using UnityEngine;

public class CameraLastBoss : MonoBehaviour {

    private Transform Dino;
    private Transform Boss;


    private Vector3 center;

    [SerializeField]
    private Transform[] CamPoints;

    private Vector3 targetPos;



    void Start()
    {
        Dino = GameObject.FindWithTag("Player").transform;
        Boss = GameObject.Find("LookPointCentre").transform;
      
        targetPos = CamPoints[5].position;
    }



    void Update()
    {
        // targetPos moves only to a strictly nearer point, and it starts at CamPoints[5], so at
        // least six points are needed.
        for (int i = 0; i < CamPoints.Length; i++)
            if ((CamPoints[i].position - Dino.position).sqrMagnitude < (targetPos - Dino.position).sqrMagnitude)
                targetPos = CamPoints[i].position;
        transform.position = Vector3.Slerp(transform.position, targetPos, 0.008f);


        center = (Dino.position - Boss.position) / 2 + Boss.position;

        transform.LookAt(center);
    }




}
