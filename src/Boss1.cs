/*
 * Runs a boss that wakes when the tagged player comes within range and hides its model when the
 * player leaves. While awake it cycles through four 5-second phases held in State. In phase 0 it
 * fires bullets while strafing and keeping its distance, phase 1 switches to rockets, phase 2
 * charges at the player with the Shocker enabled, and phase 3 stops and idles. Once DeleteP sets
 * dead, Update only plays the death animation.
 */
using System.Collections;
using UnityEngine;

public class Boss1 : MonoBehaviour
{
    [SerializeField]
    private GameObject Shocker;

    [SerializeField]
    private GameObject MyModel;

    private Transform Dino;

    private Transform myTransform;

    public float distance;

    public float RegenValue;

    public float dSector;

    private bool action;

    private bool right;

    private bool dead;

    public int animnum;

    public ParticleSystem Bullets;

    public ParticleSystem Rockets;

    public ParticleSystem DeadFX;

    public HP hp;

    private Animation MyAnim;

    private Rigidbody MyRigB;

    public int State;

    public float StateTimer;

    private bool isPlayingSound;

    /// <summary>
    /// Starts true. Awake's Deactivate clears it, and Update then switches it as the player enters
    /// or leaves range.
    /// </summary>
    private bool activated = true;

    private void Awake()
    {
        this.Dino = GameObject.FindWithTag("Player").transform;
        animnum = 0;
        this.Shocker.SetActive(false);
        this.myTransform = base.transform;
        this.DeadFX.Stop();
        this.Bullets.Stop();
        this.Rockets.Stop();
        Deactivate();
        this.MyRigB = this.myTransform.GetComponent<Rigidbody>();
        this.MyAnim = this.myTransform.GetComponent<Animation>();
        this.MyAnim["Death"].speed = 0.8f;
    }

    private void Update()
    {
        if (!this.dead)
        {
            // The squared distance is divided by 94, so the range test of 60 below means a squared
            // distance of 5640, about 75 units.
            this.distance = (this.myTransform.position - this.Dino.position).sqrMagnitude / 94f;
            if (this.distance < 60f)
            {
                if (this.hp.health <= 0f)
                {
                    this.DeleteP();
                }
                this.StateTimer += Time.deltaTime;
                if (!activated)
                {
                    Activate();
                }
                if (this.StateTimer > 5f)
                {
                    // Integer Random.Range excludes the max, so dSector is 0 to 11 and animnum is
                    // 1 or 2. These fix this phase's strafe side and preferred distance.
                    this.dSector = Random.Range(0, 12);
                    this.animnum = Random.Range(1, 3);
                    this.StateTimer = 0f;
                    this.State++;
                    if (this.State > 3)
                    {
                        this.State = 0;
                        return;
                    }
                }
                else
                {
                    switch (this.State)
                    {
                        case 0:
                            if (this.Bullets.isStopped)
                            {
                                this.Bullets.Play();
                                // Phase 3 leaves the body kinematic, so when phase 0 restarts the
                                // bullets it also restores physics for RandomMove's velocity and
                                // forces.
                                this.MyRigB.isKinematic = false;
                            }
                            if (!this.isPlayingSound)
                            {
                                // isPlayingSound is shared with Sound, so only one of the two
                                // sound loops runs at a time; here the sound repeats about every
                                // 0.25 s.
                                base.StartCoroutine(this.Sound0());
                            }
                            this.RandomMove();
                            this.LookOnDino();
                            return;
                        case 1:
                            this.Bullets.Stop();
                            if (this.Rockets.isStopped)
                            {
                                this.Rockets.Play();
                            }
                            this.RandomMove();
                            this.LookOnDino();
                            return;
                        case 2:
                            // action makes the turn happen once per charge, so the boss then runs
                            // straight rather than homing; phase 3 clears it.
                            if (!this.action)
                            {
                                this.action = true;
                                // y is zeroed in the boss's local frame before rotating back, so
                                // the turn stays in its own horizontal plane.
                                Vector3 toDino = this.myTransform.InverseTransformDirection(this.Dino.position - this.myTransform.position);
                                toDino.y = 0f;
                                this.myTransform.forward = base.transform.rotation * toDino;
                            }
                            this.Rockets.Stop();
                            if (!this.isPlayingSound)
                            {
                                base.StartCoroutine(this.Sound());
                            }
                            this.Shocker.SetActive(true);
                            this.MyAnim.Play("Forward");
                            this.MyRigB.velocity = this.myTransform.forward * 25f;
                            return;
                        case 3:
                            // activeSelf serves as a one-shot guard, so this reset runs only on
                            // phase 3's first frame.
                            if (this.Shocker.activeSelf)
                            {
                                this.MyRigB.isKinematic = true;
                                this.action = false;
                                this.Shocker.SetActive(false);
                            }
                            this.MyAnim.CrossFade("Idle");
                            return;
                        default:
                            return;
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
            this.MyAnim.Play("Death");
            this.MyRigB.isKinematic = true;
        }
    }

    private IEnumerator Sound()
    {
        // Holds isPlayingSound for 0.65 s, so during phase 2 this sound repeats at that interval.
        this.isPlayingSound = true;
        SoundManager.Play(6);
        yield return new WaitForSeconds(0.65f);
        this.isPlayingSound = false;
    }
    
    private IEnumerator Sound0()
    {
        this.isPlayingSound = true;
        SoundManager.PlayOther(2);
        yield return new WaitForSeconds(0.25f);
        this.isPlayingSound = false;
    }

    private void LookOnDino()
    {
        Vector3 toDino = this.Dino.position - base.transform.position;
        toDino.y = 0f;
        if (toDino != Vector3.zero)
        {
            base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(toDino), Time.deltaTime * 3f);
        }
    }

    private void RandomMove()
    {
        // Velocity is rescaled to magnitude 1.5 on each call; a zero velocity stays zero.
        this.MyRigB.velocity = this.MyRigB.velocity.normalized * 1.5f;
        if (this.animnum == 1)
        {
            this.MyAnim.CrossFade("Right");
            MyRigB.AddForce(-base.transform.right * 20000f * Time.deltaTime);
        }
        else if (this.animnum == 2)
        {
            this.MyAnim.CrossFade("Left");
            MyRigB.AddForce(base.transform.right * 20000f * Time.deltaTime);
        }
        // Keeps a distance band that shifts with dSector. With dSector 4, the boss backs away
        // below 10 and closes in above 19, in the scaled distance units.
        if (this.distance < 6f + this.dSector)
        {
            MyRigB.AddForce(-base.transform.forward * 20000f * Time.deltaTime);
            this.MyRigB.velocity = this.MyRigB.velocity.normalized * 1.5f;
        }
        if (this.distance > 15f + this.dSector)
        {
            MyRigB.AddForce(base.transform.forward * 20000f * Time.deltaTime);
            this.MyRigB.velocity = this.MyRigB.velocity.normalized * 1.5f;
        }
    }

    private void Activate()
    {
        this.MyModel.SetActive(true);
        MyRigB.AddForce(0f, 0.01f, 0f);
        this.DeadFX.Stop();
        this.Bullets.Stop();
        this.Rockets.Stop();
        this.activated = true;
    }
    
    private void Deactivate()
    {
        // Only the model is hidden. State, StateTimer and the effects keep their values, so the
        // cycle resumes where it stopped.
        this.MyModel.SetActive(false);
        this.activated = false;
    }

    private void PlayDeadSound()
    {
        // DeleteP gives an immediate regen of 20 to 29, then invokes this for a second one 2.2 s
        // later.
        DinoController.RegenHPRobot(Random.Range(20, 30));
    }

    private void DeleteP()
    {
        this.dead = true;
        // Removing the collider and going kinematic stops further hits and pushes while the death
        // effects play, until destruction at 4.1 s.
        Destroy(GetComponent<Collider>());
        this.MyRigB.isKinematic = true;
        this.DeadFX.Play();
        this.Bullets.gameObject.SetActive(false);
        Rockets.gameObject.SetActive(false);
        DinoController.RegenHPRobot(Random.Range(20, 30));
        base.Invoke("PlayDeadSound", 2.2f);
        Destroy(base.gameObject, 4.1f);
        // Score is 500 times the level's Ratio, e.g. 1000 when Ratio is 2.
        AllValues.CurrentScore += 500 * DinoController.Ratio;
        AllValues.TotalScore += 500 * DinoController.Ratio;
    }
}
