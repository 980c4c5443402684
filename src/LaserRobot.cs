/*
 * Drives a stationary laser robot that, once the player is in range, shows its model and plays a
 * start animation for 1.33 seconds, then turns its lasers on and attacks. Health is checked only
 * after that phase. DeleteP switches the lasers off, removes the collider and list entry, plays
 * the death effect, heals, lowers SoldierCount and adds score. The object is destroyed after the
 * death clip.
 */
using UnityEngine;

public class LaserRobot : MonoBehaviour
{
	[SerializeField]
	private GameObject AnimModel;

	[SerializeField]
	private GameObject Lasers;

	private Transform Dino;

	private Transform myTransform;

	public float distance;

	public float RegenValue;

	private bool dead;

	public ParticleSystem DeadFX;

	private float waitAttackTime;

	[SerializeField]
	private HP hp;

	private Animation MyAnim;

	[SerializeField]
	private int ObScore = 5;

	private void Awake()
	{
		Dino = GameObject.FindWithTag("Player").transform;
		Dino.GetComponent<DinoController>().SoldierCount++;
		myTransform = base.transform;
		MyAnim = AnimModel.GetComponent<Animation>();
		DeadFX.Stop();
		Lasers.SetActive(false);
		AnimModel.SetActive(false);
	}

	private void Update()
	{
		if (!dead)
		{
			distance = (myTransform.position - Dino.position).sqrMagnitude;
			// 2200 is a squared distance, about 46.9 units; leaving range later does not hide the
			// model or lasers again.
			if (!(distance < 2200f))
			{
				return;
			}
			// waitAttackTime grows only in this start phase, so once past 1.33 the robot stays
			// attacking.
			if (waitAttackTime > 1.33f)
			{
				Lasers.SetActive(true);
				if (hp.health <= 0f)
				{
					DeleteP();
				}
				MyAnim.Play("Attack");
			}
			else
			{
				AnimModel.SetActive(true);
				MyAnim.Play("Start");
				waitAttackTime += Time.deltaTime;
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
		Lasers.SetActive(false);
		UnityEngine.Object.Destroy(myTransform.GetComponent<Collider>());
		DinoController dinoController = Dino.GetComponent<DinoController>();
		dinoController.EnemyList.Remove(base.transform);
		DeadFX.Play();
		UnityEngine.Object.Destroy(base.gameObject, MyAnim.GetClip("Death").length);
		DinoController.RegenHPRobot(RegenValue);
		dinoController.SoldierCount--;
		AllValues.CurrentScore += ObScore * DinoController.Ratio;
		AllValues.TotalScore += ObScore * DinoController.Ratio;
	}
}
