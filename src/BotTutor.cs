/*
 * Controls a tutorial target that spins and runs in circles near the player and, once killed,
 * opens the next step by showing Targets, removing FenceColl and enabling Zone. Update divides the
 * squared distance by 94, activating all children below 35 and hiding them beyond.
 */
using UnityEngine;

public class BotTutor : MonoBehaviour
{
    public GameObject AnimModel;

    private Transform Dino;
    private Transform myTransform;

    private float distance;
    private float Timer;
    private float health;
    private bool dead;

    [SerializeField]
    private ParticleSystem DeadFX;
    [SerializeField]
    private HP hp;

    [SerializeField]
   private  Transform Head;
    [SerializeField]
    private Object[] Hats;

    private Quaternion targetRotation;

    [SerializeField]
    private GameObject FenceColl;
    [SerializeField]
    private GameObject[] Targets;
    public GameObject Zone;
    private bool activated = true;

    private void Awake()
    {
        AnimModel.GetComponent<Animation>()["Panic"].speed = 2.5f;
        Dino = GameObject.FindWithTag("Player").transform;
        myTransform = transform;
        // The int overload excludes the upper bound, so the hat comes from index 7 to the last
        // entry; parenting to Head makes it follow the animation.
        GameObject Hat = Instantiate(Hats[Random.Range(7, Hats.Length)], Head.position, myTransform.rotation) as GameObject;
        Hat.transform.parent = Head.transform;
    }

    private void Update()
    {
        // Scaled by 94: 35 here is a squared distance of 3290, about 57.4 units.
        distance = (myTransform.position - Dino.position).sqrMagnitude/94;
        if (!dead)
        {
            if (distance < 35)
            {
                if (!activated)
                {
                    Activate();
                }
                // Spinning at 100 degrees per second while Move pushes along the model's forward
                // makes the bot run in a circle.
                myTransform.Rotate(Vector3.up * Time.deltaTime * 100);
                health = hp.health;
                if (health <= 0)
                {
                    // DeleteP runs before dead is set and Move still runs this frame; from the
                    // next frame only the death clip plays.
                    DeleteP();
                    dead = true;
                }
                Move(6, "Panic");
            }
            else if(activated)
            {
                Deactivate();
            }
        }
        else
        {
            AnimModel.transform.GetComponent<Animation>().Play("Death");
        }
    }

    private void Move(float veloc, string AnimName)
    {
        // -transform.up adds a constant pull along the bot's own down axis.
        myTransform.GetComponent<Rigidbody>().velocity = -transform.up + AnimModel.transform.forward * veloc;
        AnimModel.transform.GetComponent<Animation>().Play(AnimName);
    }

    private void DeleteP()
    {
        Dino.GetComponent<DinoController>().EnemyList.Remove(transform);
        Instantiate(DeadFX, myTransform.position + new Vector3(0, 2.6f, 0), Quaternion.identity);
        AnimModel.transform.GetComponent<Animation>().Play("Death");
        Destroy(gameObject,AnimModel.GetComponent<Animation>().GetClip("Death").length);
        // Score is 1 to 4, as the int range excludes 5; regen is fixed at 6. SoldierCount is not
        // changed here or in Awake.
        int rnd = Random.Range(1, 5);
        DinoController.RegenHP(6);
        AllValues.CurrentScore += rnd;
        AllValues.TotalScore += rnd;
        foreach (var item in Targets)
        {
            item.SetActive(true);
        }
        Destroy(FenceColl);
        Zone.gameObject.SetActive(true);
    }

    private void Activate()
    {
        // Toggles every direct child rather than a single model.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
        activated = true;
    }

    private void Deactivate()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
        activated = false;
    }
}
