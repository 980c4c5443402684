/*
 * Controls a stationary gunner that turns toward the player and fires while they are in range.
 * Update shows or hides the model at a squared distance of 3200, and under 1410 (about 37.5 units)
 * loops the attack clip and emits a bullet whenever its frame-time sum passes 0.25 seconds.
 * DeleteP plays the attached DeadFX in place and scores the kill.
 */
using UnityEngine;

public class BotMachineGun : MonoBehaviour
{
    [SerializeField]
    private GameObject AnimModel;

    private Transform Dino;
    private Transform myTransform;

    public float distance;
    public float RegenValue;

    private bool action;
    private bool dead;

    public ParticleSystem Bullets;
    public ParticleSystem ShotFX;
    public ParticleSystem DeadFX;

    [SerializeField]
    private HP hp;

    private Animation MyAnim;
    private float TempAttackTime;
    private bool activated = true;

    [SerializeField]
    private int ObScore = 5;

    private void Awake()
    {
        DeadFX.Stop();
        Dino = GameObject.FindWithTag("Player").transform;
        Dino.GetComponent<DinoController>().SoldierCount++;
        myTransform = transform;
        MyAnim = AnimModel.GetComponent<Animation>();
        DeadFX.gameObject.SetActive(false);
        // Hidden at start; Update shows the model once the player comes within 3200.
        Deactivate();
    }

    private void Update()
    {
        if (!dead)
        {
            distance = (myTransform.position - Dino.position).sqrMagnitude;
            if (distance < 3200)
            {
                if (!activated)
                {
                    Activate();
                }
                // Moves the direction into local space, drops local y and converts back, so the
                // bot turns only within its own horizontal plane.
                Vector3 tPos = myTransform.InverseTransformDirection(Dino.position - myTransform.position);
                tPos.y = 0;
                myTransform.forward = myTransform.rotation * tPos;
                if (distance < 1410 && !action)
                {
                    // Health is only checked inside firing range.
                    if (hp.health <= 0)
                    {
                        DeleteP();
                    }
                    MyAnim.Play("Attack");
                    TempAttackTime += Time.deltaTime;
                    // At 60 frames per second the sum passes 0.25 on the 16th frame, about four
                    // shots per second.
                    if (TempAttackTime > 0.25)
                    {
                        SoundManager.Play(4);
                        TempAttackTime = 0;
                        ShotFX.Emit(1);
                        Bullets.Emit(1);
                    }
                }
            }
            else if (activated)
            {
                Deactivate();
            }
        }
        else
        {
            MyAnim.Play("Death");
            
        }
    }

    private void Activate()
    {
        // Stops any clip left playing and hides DeadFX again.
        MyAnim.Stop();
        AnimModel.SetActive(true);
        DeadFX.gameObject.SetActive(false);
        activated = true;
    }

    private void Deactivate()
    {
        AnimModel.SetActive(false);
        activated = false;
    }

    /// <summary>
    /// Enables and plays DeadFX where it sits rather than spawning a copy. Lowers SoldierCount
    /// raised in Awake and destroys the bot after the death clip.
    /// </summary>
    private void DeleteP()
    {
        dead = true;
        DeadFX.gameObject.SetActive(true);
        Destroy(myTransform.GetComponent<Collider>());
        var DC = Dino.GetComponent<DinoController>();
        DC.EnemyList.Remove(transform);
        DinoController.RegenHP(RegenValue);
        DC.SoldierCount--;
        DeadFX.Play();
        Destroy(gameObject, MyAnim.GetClip("Death").length);
        AllValues.CurrentScore += ObScore*DinoController.Ratio;
        AllValues.TotalScore += ObScore * DinoController.Ratio;
    }
}
