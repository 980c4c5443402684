/*
 * Drives a wandering civilian that shows its model only near the player. It turns to a random
 * heading every sec seconds and walks, switching to a faster panic run when the player is closer.
 * Health is checked only while panicking. DeleteP marks it dead, spawns a death effect, heals the
 * controller and adds score. Later frames only play the death animation until the delayed destroy.
 */
using UnityEngine;

public class Inhabitant : MonoBehaviour
{
	public GameObject AnimModel;

	private Transform Dino;

	private Transform myTransform;

	public float distance;

	public float Timer;

	public float sec;

	private bool dead;

	[SerializeField]
	private ParticleSystem DeadFX;

	[SerializeField]
	private HP hp;

	private Quaternion targetRotation;

	private bool activated = true;

	private Rigidbody MyRigB;

	private Animation MyAnim;

	private void Awake()
	{
		// sec is fixed for each inhabitant here, between 2.5 and 4.5 seconds.
		sec = Random.Range(2.5f, 4.5f);
		AnimModel.GetComponent<Animation>()["Panic"].speed = 2.5f;
		Dino = GameObject.FindWithTag("Player").transform;
		myTransform = base.transform;
		MyRigB = myTransform.GetComponent<Rigidbody>();
		MyAnim = AnimModel.GetComponent<Animation>();
		activated = false;
		Deactivate();
	}

	private void Update()
	{
		distance = (myTransform.position - Dino.position).sqrMagnitude;
		if (!dead)
		{
			// 3000 is a squared distance, about 54.8 units; inside 620, about 24.9 units, it
			// panics.
			if (distance < 3000f)
			{
				if (!activated)
				{
					Activate();
				}
				if (!(Timer > sec))
				{
					Timer += Time.deltaTime;
					// The turn eases toward the target only during the first 0.4 seconds of each
					// period.
					if (Timer < 0.4f)
					{
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, targetRotation, Time.deltaTime * 4.5f);
					}
				}
				else
				{
					Timer = 0f;
					targetRotation = Quaternion.Euler(0f, Random.Range(-180f, 180f), 0f);
				}
				if (distance > 620f)
				{
					MyRigB.velocity = myTransform.forward * 3f;
					MyAnim.Play("Walk");
				}
				else
				{
					if (hp.health <= 0f)
					{
						DeleteP();
					}
					MyRigB.velocity = myTransform.forward * 6f;
					MyAnim.Play("Panic");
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

	private void DeleteP()
	{
		dead = true;
		UnityEngine.Object.Destroy(myTransform.GetComponent<Collider>());
		DinoController dinoController = Dino.GetComponent<DinoController>();
		dinoController.EnemyList.Remove(base.transform);
		UnityEngine.Object.Instantiate(DeadFX, myTransform.position + new Vector3(0f, 2.6f, 0f), Quaternion.identity);
		UnityEngine.Object.Destroy(GetComponent<Collider>());
		UnityEngine.Object.Destroy(base.gameObject, MyAnim.GetClip("Death").length);
		// Score is 1 to 4 times Ratio and healing 8 to 14, since both int ranges exclude the upper
		// bound.
		int score = Random.Range(1, 5) * DinoController.Ratio;
		DinoController.RegenHP(Random.Range(8, 15));
		AllValues.CurrentScore += score;
		AllValues.TotalScore += score;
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
}
