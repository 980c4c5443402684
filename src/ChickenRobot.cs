/*
 * Drives a melee robot enemy that hides its model while far from the player-tagged object. Once in
 * range it alternates, on one shared timer, between charging forward with an attack animation and
 * running while turning toward the player. At zero health DeleteP marks it dead, after which
 * frames only play the death animation. Awake adds it to the controller's SoldierCount and DeleteP
 * subtracts it again.
 */
using System;
using UnityEngine;

public class ChickenRobot : MonoBehaviour
{
	[SerializeField]
	private GameObject AnimModel;

	private Transform Dino;

	private Transform myTransform;

	public float distance;

	public float RegenValue;

	private bool activated = true;

	private bool dead;

	public ParticleSystem ShieldHit;

	public ParticleSystem DeadFX;

	private float waitAttackTime;

	[SerializeField]
	private HP hp;

	[SerializeField]
	private float AttackDist;

	private Animation MyAnim;

	private Rigidbody MyRigB;

	[SerializeField]
	private int ObScore = 5;

	private void Awake()
	{
		MyAnim = AnimModel.GetComponent<Animation>();
		MyAnim["Run"].speed = 0.5f;
		Dino = GameObject.FindWithTag("Player").transform;
		Dino.GetComponent<DinoController>().SoldierCount++;
		myTransform = base.transform;
		waitAttackTime = 3f;
		MyRigB = myTransform.GetComponent<Rigidbody>();
		DeadFX.Stop();
	}

	private void Start()
	{
		// Attack range is compared with squared distance: with the size value at 5.7 it is 145, so
		// charging starts below 145 * 2.6 = 377, about 19.4 units.
		AttackDist = 145f * AllValues.DinoSizeValue / 5.7f;
	}

	private void Update()
	{
		if (!dead)
		{
			distance = (myTransform.position - Dino.position).sqrMagnitude;
			// 3200 is a squared distance, about 56.6 units; beyond it only the model hiding
			// happens.
			if (!(distance < 3200f))
			{
				if (activated)
				{
					Deactivate();
				}
				return;
			}
			if (!activated)
			{
				Activate();
			}
			if (hp.health <= 0f)
			{
				DeleteP();
			}
			// The timer grows in both branches: it charges while close and under 4 seconds, then
			// runs and turns until 5.5, then resets to 0. Awake starts it at 3, so the first close
			// approach charges for about one second.
			if (distance < AttackDist * 2.6f && waitAttackTime < 4f)
			{
				ShieldHit.gameObject.SetActive(true);
				MyAnim.Play("Attack");
				waitAttackTime += Time.deltaTime;
				MyRigB.velocity = myTransform.forward * 12f;
			}
			else
			{
				waitAttackTime += Time.deltaTime;
				LookOnDino();
				if (waitAttackTime > 5.5f)
				{
					waitAttackTime = 0f;
				}
				ShieldHit.gameObject.SetActive(false);
				LookOnDino();
				MyRigB.velocity = AnimModel.transform.forward * 6.5f;
				MyAnim.Play("Run");
			}
		}
		else
		{
			MyRigB.isKinematic = true;
			ShieldHit.gameObject.SetActive(false);
			MyAnim.Play("Death");
		}
	}

	private void LookOnDino()
	{
		Vector3 toDino = Dino.position - base.transform.position;
		toDino.y = 0f;
		if (toDino != Vector3.zero)
		{
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(toDino), Time.deltaTime * 3f);
		}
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
