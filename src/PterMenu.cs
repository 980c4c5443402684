/*
 * Moves the object out to point and back to its start in an endless loop, emitting dust partway
 * through each trip out.
 */
using UnityEngine;
using System.Collections;

public class PterMenu : MonoBehaviour {

    [SerializeField]
    private ParticleSystem Dust;
    [SerializeField]
    private Transform point;
    Vector3 point2;
    Vector3 targetP;
    // Use this for initialization
    void Start () {
        point2 = transform.position;
        StartCoroutine(Fly());
    }


    IEnumerator Fly()
    {
        targetP = point.position;
        yield return new WaitForSeconds(0.5f);
        Dust.Emit(16);
        yield return new WaitForSeconds(0.60f);
        targetP = point2;
        yield return new WaitForSeconds(0.6916f);
        // Each cycle lasts about 1.79 seconds before it starts the next one.
        StartCoroutine(Fly());
    }
    void Update () {
        // Moving 0.4% of the remaining distance per frame means the speed depends on frame rate.
        transform.position = Vector3.Lerp(transform.position, targetP, 0.004f);
	}
}
