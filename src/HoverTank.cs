/*
 * Drives a tank enemy that, within range of the player, yaws toward it, drives forward while far
 * and stops to fire and spin its model while near. Health is checked only in the near band.
 * DeleteP plays effects, removes the collider and list entry, heals, adjusts SoldierCount and adds
 * score. The tank then sinks until destroyed two seconds later.
 */
using UnityEngine;

public class HoverTank : MonoBehaviour
{
	[SerializeField]
	private Transform AnimModel;

	private Transform Dino;

	private Transform myTransform;

	public float distance;

	public float RegenValue;

	private bool dead;

	public ParticleSystem Bullets;

	public ParticleSystem ShotFX;

	public ParticleSystem DeadFX;

	[SerializeField]
	private HP hp;

	private Rigidbody MyRigB;

	private float TempAttackTime;

	private Quaternion Loook;

	[SerializeField]
	private Vector3 myRotation;

	[SerializeField]
	private int ObScore = 5;

	private void Awake()
	{
		Dino = GameObject.FindWithTag("Player").transform;
		Dino.GetComponent<DinoController>().SoldierCount++;
		myTransform = base.transform;
		MyRigB = myTransform.GetComponent<Rigidbody>();
		DeadFX.Stop();
	}

	private void Update()
	{
		if (!dead)
		{
			distance = (myTransform.position - Dino.position).sqrMagnitude;
			// 3200 is a squared distance, about 56.6 units; past 1246, about 35.3 units, the tank
			// keeps driving.
			if (!(distance < 3200f))
			{
				return;
			}
			Loook = Quaternion.LookRotation(Dino.position - myTransform.position);
			// Zeroing the x and z parts leaves only a turn about the vertical axis.
			Loook.x = 0f;
			Loook.z = 0f;
			myTransform.rotation = Loook;
			if (distance > 1246f)
			{
				MyRigB.velocity = myTransform.transform.forward * 8.5f;
				return;
			}
			if (hp.health <= 0f)
			{
				DeleteP();
			}
			// Scaling the normalized velocity almost stops the tank while keeping its direction.
			MyRigB.velocity = MyRigB.velocity.normalized * 0.01f;
			TempAttackTime += Time.deltaTime;
			if (TempAttackTime > 0.25)
			{
				SoundManager.Play(4);
				TempAttackTime = 0f;
				ShotFX.Emit(1);
				Bullets.Emit(1);
			}
			AnimModel.Rotate(myRotation * Time.deltaTime);
		}
		else
		{
			// Sinks 3 units per second, about 6 units before the destroy at 2 seconds.
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y - 3f * Time.deltaTime, myTransform.position.z);
		}
	}

	private void DeleteP()
	{
		dead = true;
		DeadFX.Play();
		UnityEngine.Object.Destroy(myTransform.GetComponent<Collider>());
		DinoController dinoController = Dino.GetComponent<DinoController>();
		dinoController.EnemyList.Remove(base.transform);
		UnityEngine.Object.Destroy(base.gameObject, 2f);
		DinoController.RegenHPRobot(RegenValue);
		dinoController.SoldierCount--;
		AllValues.CurrentScore += ObScore * DinoController.Ratio;
		AllValues.TotalScore += ObScore * DinoController.Ratio;
	}
}
