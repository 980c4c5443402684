/*
 * Drives a turret enemy. While the tagged player is within range, it aims its model at the player
 * and fires a shot every 0.25 s. Once its HP reaches zero, it plays a death effect, sinks and is
 * destroyed. Awake and DeleteP keep the player's SoldierCount in step, adding one on spawn and
 * removing one on death.
 */
using UnityEngine;

public class BMP : MonoBehaviour
{
    [SerializeField]
    private Transform AnimModel;

    [SerializeField]
    private HP hp;

    [SerializeField]
    private int ObScore = 5;

    private float TempAttackTime;

    private Quaternion Loook;

    private Transform Dino;

    private Transform myTransform;

    public float distance;

    public float RegenValue;

    private bool dead;

    public ParticleSystem Bullets;

    public ParticleSystem ShotFX;

    public ParticleSystem DeadFX;
    
    private void Awake()
    {
        this.DeadFX.Stop();
        this.Dino = GameObject.FindWithTag("Player").transform;
        this.Dino.GetComponent<DinoController>().SoldierCount++;
        this.myTransform = base.transform;
        this.DeadFX.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (!this.dead)
        {
            this.distance = (this.myTransform.position - this.Dino.position).sqrMagnitude;
            // A sqrMagnitude below 2200 means within about 46.9 units, and death is only checked
            // inside this range.
            if (this.distance < 2200f)
            {
                // Converting to local space and back yields the world direction, so the model
                // faces the player, pitch included.
                Vector3 toDino = this.AnimModel.InverseTransformDirection(this.Dino.position - this.AnimModel.position);
                this.AnimModel.forward = this.AnimModel.rotation * toDino;
                if (this.hp.health <= 0f)
                {
                    this.DeleteP();
                }
    
                this.TempAttackTime += Time.deltaTime;
                if (this.TempAttackTime > 0.25)
                {
                    SoundManager.Play(4);
                    this.TempAttackTime = 0f;
                    this.ShotFX.Emit(1);
                    this.Bullets.Emit(1);
                }
            }
        }
        else
        {
            // Dead turrets sink 3 units per second, about 6 units before the 2 s Destroy delay
            // ends.
            this.myTransform.position = new Vector3(this.myTransform.position.x,
            this.myTransform.position.y - 3f * Time.deltaTime,
            this.myTransform.position.z);
        }
    }

    private void DeleteP()
    {
        this.dead = true;
        this.DeadFX.gameObject.SetActive(true);
        this.DeadFX.Play();
        Destroy(base.gameObject, 2f);
        DinoController.RegenHPRobot(this.RegenValue);
        AllValues.CurrentScore += ObScore;
        AllValues.TotalScore += ObScore;
        this.Dino.GetComponent<DinoController>().SoldierCount--;
    }
}
