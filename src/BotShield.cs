/*
 * Controls a melee soldier that walks up to the player and strikes with a shield. Update shows or
 * hides the model at a squared distance of 3200 and compares it with AttackDist: outside, the bot
 * walks in under physics; inside, it turns kinematic and starts Attack. Attack deals damage only
 * if the player is still in range at the hit frame. DeleteP handles death and score.
 */
using System.Collections;
using UnityEngine;

public class BotShield : MonoBehaviour
{
    public GameObject AnimModel;

    private Transform Dino;
    private Transform myTransform;

    public float distance;
    public float RegenValue;

    private bool action;
    private bool dead;

    public ParticleSystem ShieldHit;
    public ParticleSystem DeadFX;
    private float waitAttackTime;

    public HP hp;
    [SerializeField]
    private float AttackDist;
    private Animation MyAnim;
    private Rigidbody MyRigB;
    private bool activated = true;
    public int ObScore = 5;

    private void Awake()
    {
        MyAnim = AnimModel.GetComponent<Animation>();
        MyAnim["Walk"].speed = 2.5f;
        MyAnim.Stop("Walk");
        Dino = GameObject.FindWithTag("Player").transform;
        Dino.GetComponent<DinoController>().SoldierCount++;
        myTransform = transform;
        // Pause after each hit, 1.2 to 2.0 seconds, fixed per bot.
        waitAttackTime = Random.Range(1.2f, 2.0f);
        MyRigB = myTransform.GetComponent<Rigidbody>();
    }

    private void Start()
    {
        // Scales with DinoSizeValue: at 5.7 it is 94, about 9.7 units.
        AttackDist = 94 * AllValues.DinoSizeValue / 5.7f;
    }

    private void Update()
    {
        if (!dead)
        {
            // Kept in a field so Attack can recheck range after its wait.
            distance = (myTransform.position - Dino.position).sqrMagnitude;
            if (distance < 3200)
            {
                if (!activated)
                {
                    Activate();
                }
                Vector3 tPos = myTransform.InverseTransformDirection(Dino.position - myTransform.position);
                tPos.y = 0;
                myTransform.forward = transform.rotation * tPos;
                if (distance < AttackDist)
                {
                    // Health is only checked inside attack range.
                    if (hp.health <= 0)
                    {
                        DeleteP();
                    }
                    // Kinematic while standing to attack, so physics doesn't push it; cleared once
                    // the player leaves range.
                    MyRigB.isKinematic = true;
                    if (!action)
                    {
                        MyAnim.Stop("Walk");
                        action = true;
                        StartCoroutine(Attack());
                    }
                }
                else
                {
                    MyRigB.isKinematic = false;
                    MyRigB.velocity = AnimModel.transform.forward * 3.8f;
                    MyAnim.Play("Walk");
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

    private IEnumerator Attack()
    {
        MyAnim.Play("Attack");
        yield return new WaitForSeconds(MyAnim.GetClip("Attack").length / 1.8f);
        // Damage lands only if the player is still in range and the bot alive when the hit frame
        // comes, at clip length / 1.8.
        if (distance < AttackDist && !dead)
        {
            DinoController.SetDamage(8);
        }
        // The hit effect plays whether or not damage landed.
        ShieldHit.Emit(10);
        yield return new WaitForSeconds(waitAttackTime);
        action = false;
    }

    private void Activate()
    {
        AnimModel.SetActive(true);
        activated = true;
    }

    private void Deactivate()
    {
        AnimModel.SetActive(false);
        activated = false;
    }

    private void DeleteP()
    {
        dead = true;
        Destroy(myTransform.GetComponent<Collider>());
        var DC = Dino.GetComponent<DinoController>();
        DC.EnemyList.Remove(transform);
        Instantiate(DeadFX, myTransform.position + new Vector3(0, 2.6f, 0), Quaternion.identity);
        Destroy(gameObject, MyAnim.GetClip("Death").length);
        DinoController.RegenHP(RegenValue);
        DC.SoldierCount--;
        AllValues.CurrentScore += ObScore*DinoController.Ratio;
        AllValues.TotalScore += ObScore*DinoController.Ratio;
    }
}
