/*
 * Controls a ranged soldier that keeps its distance from the player. Each frame Update measures
 * squared distance, shows or hides the model at 3200 (about 56.6 units) and faces the player. It
 * then backs away when close, walks in when far, or starts Attack in between, with action allowing
 * one shot cycle at a time. DeleteP handles death once and scores it.
 */
using System.Collections;
using UnityEngine;

public class BotLookAt : MonoBehaviour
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
    private float waitAttackTime;
    [SerializeField]
    private HP hp;

    private Animation MyAnim;

    private Rigidbody MyRigB;

    /// <summary>
    /// Starts true so the first frame out of range hides the model.
    /// </summary>
    private bool activated = true;
    private Quaternion Loook;

    [SerializeField]
    private int ObScore = 5;

    private void Awake()
    {
        MyAnim = AnimModel.GetComponent<Animation>();
        MyAnim["Walk"].speed = 2.5f;
        MyAnim.Stop("Walk");
        Dino = GameObject.FindWithTag("Player").transform;
        Dino.GetComponent<DinoController>().SoldierCount++;
        myTransform = transform;
        // Pause from 1.0 to 2.3 seconds added after each shot, fixed per bot.
        waitAttackTime = Random.Range(1.0f, 2.3f);
        MyRigB = myTransform.GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if (!dead)
        {
            // Squared distance, so thresholds are squares: 846 is about 29.1 units and 141 about
            // 11.9.
            distance = (myTransform.position - Dino.position).sqrMagnitude;
            if (distance < 3200)
            {
                if (!activated)
                {
                    Activate();
                }
                Loook = Quaternion.LookRotation(Dino.position - myTransform.position);
                // Zeroing x and z leaves only the yaw, so the bot stays upright.
                Loook.x = 0;Loook.z = 0;
                myTransform.rotation = Loook;
                if (distance < 141 || hp.health <= 0)
                {
                    // Death is checked here at any distance; below 141 squared (about 11.9 units)
                    // the bot backs off.
                    if (hp.health <= 0)
                    {
                        DeleteP();
                    }
                    MyRigB.velocity = -AnimModel.transform.forward * 3.5f;
                    MyAnim.Play("Walk");
                }
                else if (distance > 846)
                {
                    MyRigB.velocity = AnimModel.transform.forward * 3.5f;
                    MyAnim.Play("Walk");
                }
                else if (!action)
                {
                    // Keeps the direction but cuts speed to 0.01, so the bot nearly stops while
                    // firing.
                    MyRigB.velocity = MyRigB.velocity.normalized*0.01f;
                    action = true;
                    StartCoroutine(Attack());
                }

            }
            else if(activated)
            {
                Deactivate();
            }
        }
        else
        {
            MyAnim.Play("Death");
        }
    }

    /// <summary>
    /// With a 1.2-second clip and a 1.5-second pause, the shot comes at 0.4 s and the next cycle
    /// can start at 2.5 s.
    /// </summary>
    private IEnumerator Attack()
    {
        MyAnim.Stop("Walk");
        MyAnim.Play("Attack");
        yield return new WaitForSeconds(MyAnim.GetClip("Attack").length / 3);
        SoundManager.Play(3);
        ShotFX.Emit(1);
        Bullets.Emit(1);
        yield return new WaitForSeconds(MyAnim.GetClip("Attack").length / 2+waitAttackTime);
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

    /// <summary>
    /// Health is only checked within 3200, so death happens inside that radius. Lowers the
    /// SoldierCount raised in Awake, spawns a DeadFX copy above the bot and destroys it after the
    /// death clip.
    /// </summary>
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
