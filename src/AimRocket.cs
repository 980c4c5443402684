/*
 * Every setStep seconds it places RockesCount target markers at random points around the object
 * named Dino. It then emits one rocket particle at height Heigh straight above each marker.
 * Markers are reused from Aims through the index i.
 */
using UnityEngine;

public class AimRocket : MonoBehaviour
{
    [SerializeField]
    private Transform[] Aims;

    private Transform Dino;

    [SerializeField]
    private ParticleSystem Rocket;

    [SerializeField]
    private float setStep = 1.8f;

    [SerializeField]
    private float Heigh = 20f;

    [SerializeField]
    private float MaxDistance = 17f;

    [SerializeField]
    private int RockesCount = 1;

    private float Timer;

    private int i;

    private void Start()
    {
        this.Dino = GameObject.Find("Dino").transform;
    }

    private void Update()
    {
        this.Timer += Time.deltaTime;
        if (this.Timer > this.setStep)
        {
            this.Timer = 0f;
            for (int j = 0; j < this.RockesCount; j++)
            {
                this.AimSpawn();
                this.i++;
                // i alternates between 0 and 1, so only the first two Aims entries are ever
                // placed.
                if (this.i > 1)
                {
                    this.i = 0;
                }
            }
        }
    }

    private void AimSpawn()
    {
        // Integer Random.Range excludes 100, giving one of 100 directions 3.6 degrees apart.
        float angle = Random.Range(0, 100) * Mathf.PI * 2f / 100f;
        // Markers land 6 to MaxDistance units away on the horizontal plane.
        float distance = Random.Range(6f, this.MaxDistance);
        Vector3 offset = new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * distance;
        if (this.i - this.RockesCount - 1 > 0)
        {
            this.Aims[this.i - this.RockesCount - 1].gameObject.SetActive(false);
        }

        this.Aims[this.i].gameObject.SetActive(true);
        this.Aims[this.i].position = this.Dino.position + offset;
        this.Rocket.transform.position =
            new Vector3(this.Aims[this.i].position.x, this.Heigh, this.Aims[this.i].position.z);
        this.Rocket.Emit(1);
    }
}
