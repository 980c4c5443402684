/*
 * Drives an enemy robot that chases and shoots the player. Each frame it measures the squared
 * distance to the player, shows and turns its model when near, runs at mid range and starts the
 * Attack coroutine at close range. At zero health, DeleteP marks it dead, pays out score and
 * regeneration, and schedules its removal while the death animation plays.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RobotSpider : MonoBehaviour {

    [SerializeField]
    private GameObject AnimModel;
    private Transform Dino;
    private Transform myTransform;
    public float distance;
    public float RegenValue;

    private bool action = false;
    private bool dead = false;

    public ParticleSystem Bullets;
    public ParticleSystem Bullets2;
    public ParticleSystem BulletsFX;
    public ParticleSystem BulletsFX2;

    public ParticleSystem DeadFX;

    [SerializeField]
    private HP hp;
    private Animation MyAnim;
    private Rigidbody MyRigB;
    private Quaternion Loook;
    private bool activated = true;
    [SerializeField]
    private int ObScore = 5;


    private WaitForSeconds myReturn = new WaitForSeconds(.3f);


    void Awake () {


        // Death plays at a third of normal speed, and DeleteP destroys the object after three clip
        // lengths, so one slowed playthrough fits.
        AnimModel.GetComponent<Animation>()["Death"].speed = .33f;
        Dino = GameObject.FindWithTag("Player").transform;
        // Counted in the player's SoldierCount here and removed from it in DeleteP.
        Dino.GetComponent<DinoController>().SoldierCount += 1;
        myTransform = gameObject.transform;
        MyRigB = myTransform.GetComponent<Rigidbody>();
        MyAnim = AnimModel.GetComponent<Animation>();
        DeadFX.Stop();
    }


    void Update()
    {
        if (!dead)
        {
            distance = (myTransform.position - Dino.position).sqrMagnitude;

            // Distances are squared: 3200 is about 56.6 units, and 846 below is about 29.1 units.
            if (distance < 3200f)
            {
                if (!activated)
                {
                    Activate();
                }

                Loook = Quaternion.LookRotation(Dino.position - myTransform.position);
                // Zeroing x and z keeps the turn about the vertical axis, so the robot does not
                // tilt toward the player.
                Loook.x = 0;
                Loook.z = 0;
                myTransform.rotation = Loook;

                if (hp.health <= 0)
                {
                    DeleteP();
                }
                if (distance > 846f)
                {
                    MyRigB.velocity = AnimModel.transform.forward * 12.5f;
                    MyAnim.Play("Idle");
                }
                else
                  if (!action)
                {
                    MyRigB.velocity = myTransform.forward * .01f;
                    // action stays true until Attack ends, so only one attack runs at a time:
                    // three shots 0.3 s apart, then a 2 s pause, about 2.9 s in all.
                    action = true;
                    StartCoroutine(Attack());
                }
            }
            else
              if (activated)
            {
                Deactivate();
            }
        }
        else
        {
            MyAnim.Play("Death");
        }


    }

    IEnumerator Attack()
    {
        MyAnim.Stop("Idle");
        yield return myReturn;
        MyAnim.CrossFade("Attack");
        Shoot();
        yield return myReturn;
        Shoot();
        yield return myReturn;
        MyAnim.Stop("Attack");
        Shoot();
        yield return new WaitForSeconds(2f);
        action = false;
    }

    void Shoot()
    {
        if (!dead)
        {
            Bullets.Emit(1);
            Bullets2.Emit(1);
            BulletsFX.Emit(1);
            BulletsFX2.Emit(1);

        }
        else
        {
            MyAnim.Stop("Attack");
            MyAnim.Play("Death");
        }
    }

    void Activate()
    {
        AnimModel.SetActive(true);
        activated = true;
    }
    void Deactivate()
    {
        AnimModel.SetActive(false);
        activated = false;
    }


    /// <summary>
    /// Setting dead first stops Update from calling this again, since health is only checked while
    /// the robot is alive.
    /// </summary>
    void DeleteP()
    {
        dead = true;
        DeadFX.Play();
        Destroy(myTransform.GetComponent<Collider>());
        Dino.GetComponent<DinoController>().EnemyList.Remove(transform);
        Instantiate(DeadFX, myTransform.position + new Vector3(0, 2.6f, 0), Quaternion.identity);

        Destroy(gameObject, MyAnim.GetClip("Death").length * 3f);

        DinoController.RegenHPRobot(RegenValue);

        // Score grows by ObScore times the player's Ratio; for example 5 × 2 = 10 is added to both
        // totals.
        AllValues.CurrentScore += ObScore * DinoController.Ratio;
        AllValues.TotalScore += ObScore * DinoController.Ratio;


        Dino.GetComponent<DinoController>().SoldierCount -= 1;
    }
}
