/*
 * Controls a standing tutorial shooter that turns toward the player and fires in mid range. Update
 * divides the squared distance by 94: below 35 it shows all children, between 1.5 and 5.1 it
 * starts Attack when none is running, and otherwise only turns. Attack fires one bullet per cycle,
 * and action spaces the cycles out.
 */
using UnityEngine;
using System.Collections;

public class BotTutorLook : MonoBehaviour
{
    public GameObject AnimModel;

    private Transform Dino;
    private Transform myTransform;

    public float distance;
    /// <summary>
    /// Rigidbody speed, copied each frame.
    /// </summary>
    public float Veloc;
    public float RegenValue;

    bool action;
    bool dead;

    public ParticleSystem Bullets;
    public ParticleSystem ShotFX;
    public ParticleSystem DeadFX;
    private float health;
    private float waitAttackTime;
    public HP hp;
    private bool activated = true;
    public int ObScore = 5;

    private void Awake()
    {
        AnimModel.GetComponent<Animation>()["Walk"].speed = 2.5f;
        AnimModel.transform.GetComponent<Animation>().Stop("Walk");
        Dino = GameObject.FindWithTag("Player").transform;
        Dino.GetComponent<DinoController>().SoldierCount++;
        myTransform = transform;
        // Pause after each cycle, 1.5 to 4 seconds, fixed per bot.
        waitAttackTime = Random.Range(1.5f,4);
    }

    private void Update()
    {
        if (!dead)
        {
            // 5.1 scaled is a squared distance of about 479, about 21.9 units; 35 is about 57.4
            // units.
            distance = (myTransform.position - Dino.position).sqrMagnitude/94;
            if (distance < 35)
            {
                if (!activated)
                {
                    Activate();
                }
                Veloc = GetComponent<Rigidbody>().velocity.magnitude;
                Vector3 tPos = myTransform.InverseTransformDirection(Dino.position - myTransform.position);
                tPos.y = 0;
                // Moves the direction into local space, drops y and converts back, so the bot
                // turns only in its own horizontal plane.
                myTransform.forward = transform.rotation * tPos;
                // Death is checked at any distance; below 1.5 scaled (about 11.9 units) the bot
                // doesn't attack.
                if (distance < 1.5f || hp.health <= 0)
                {
                    health = hp.health;
                    if (health <= 0)
                    {
                        // dead is set before DeleteP, so from the next frame only the death clip
                        // plays.
                        dead = true;
                        DeleteP();
                    }
                }
                else if (distance < 5.1f && !action)
                {
                    // Keeps the direction but cuts speed to 0.01 before firing.
                    myTransform.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized*0.01f;
                    AnimModel.transform.GetComponent<Animation>().Stop("Walk");
                    action = true;
                    StartCoroutine(Attack());
                }
            }
            else if (activated)
            {
                Deactivate();
            }
        }
        else
        {
            AnimModel.transform.GetComponent<Animation>().Play("Death");
        }
    }

    /// <summary>
    /// Fires at a third of the clip, then waits the full clip plus waitAttackTime: with a
    /// 1.2-second clip and a 2-second pause, the next cycle can start 3.6 seconds after this one.
    /// </summary>
    private IEnumerator Attack()
    {
        AnimModel.transform.GetComponent<Animation>().Play("Attack");
        yield return new WaitForSeconds(AnimModel.transform.GetComponent<Animation>().GetClip("Attack").length / 3);
        SoundManager.Play(3);
        ShotFX.Emit(1);
        Bullets.Emit(1);
        yield return new WaitForSeconds(AnimModel.transform.GetComponent<Animation>().GetClip("Attack").length + waitAttackTime);
        action = false;
    }

    private void Activate()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
        activated = true;
    }

    /// <summary>
    /// Hides every direct child; Activate shows them again when the player comes within range.
    /// </summary>
    private void Deactivate()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
        activated = false;
    }

    /// <summary>
    /// Regen and score here are fixed and not scaled by Ratio, unlike the other bots. SoldierCount
    /// is lowered here, as Awake raised it.
    /// </summary>
    private void DeleteP()
    {
        Dino.GetComponent<DinoController>().EnemyList.Remove(transform);
        Dino.GetComponent<DinoController>().SoldierCount--;
        Instantiate(DeadFX, myTransform.position + new Vector3(0, 2.6f, 0), Quaternion.identity);
        Destroy(gameObject,AnimModel.GetComponent<Animation>().GetClip("Death").length);
        DinoController.RegenHP(5);
        AllValues.CurrentScore += ObScore;
        AllValues.TotalScore += ObScore;
    }
}
