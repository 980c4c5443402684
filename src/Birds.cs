/*
 * Keeps this object at the player-tagged object's position every frame, without copying its
 * rotation.
 */
using UnityEngine;

public class Birds : MonoBehaviour
{
    private Transform mytr;

    private Transform Pter;

    private void Start()
    {
        this.mytr = base.transform;
        this.Pter = GameObject.FindWithTag("Player").transform;
    }

    private void Update()
    {
        this.mytr.position = this.Pter.position;
    }
}
