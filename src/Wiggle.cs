/*
 * Sways an object around its starting rotation. A coroutine picks a random target offset on each
 * axis, and Update turns toward it at 8 degrees per second until the hold ends and a new target is
 * picked.
 */
using System.Collections;
using UnityEngine;

public class Wiggle : MonoBehaviour
{
    private Transform myTransform;

    private Quaternion StartRot;

    private Quaternion RotTo;

    private float Timer;

    private bool ReadyForTarget = true;

    private void Awake()
    {
        this.myTransform = base.transform;
        this.StartRot = this.myTransform.rotation;
        // Chosen once, so each instance keeps its own fixed hold time.
        this.Timer = Random.Range(2f, 2.8f);
    }

    private IEnumerator LoopRotation()
    {
        // No new target is picked until the Timer wait ends, so each target is held for 2 to 2.8 s.
        this.ReadyForTarget = false;
        // Integer ranges exclude the max, so after subtraction the x and z offsets run -29 to 30
        // and the y offset -24 to 25.
        this.RotTo = Quaternion.Euler(this.StartRot.eulerAngles.x - Random.Range(-30, 30),
            this.StartRot.eulerAngles.y - Random.Range(-25, 25),
            this.StartRot.eulerAngles.z - Random.Range(-30, 30));
        yield return new WaitForSeconds(this.Timer);
        this.ReadyForTarget = true;
    }

    private void Update()
    {
        this.myTransform.rotation =
            Quaternion.RotateTowards(this.myTransform.transform.rotation, this.RotTo, Time.deltaTime * 8f);
        if (this.ReadyForTarget)
        {
            base.StartCoroutine(this.LoopRotation());
        }
    }
}
