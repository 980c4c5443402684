/*
 * Drives a hover tank whose children stay hidden until the player is close. It then strafes at
 * random, keeps a preferred distance and fires through a timed coroutine. Distance is squared
 * distance divided by 94. At zero health DeleteP spawns a death effect, destroys the object after
 * 0.1 seconds, heals the controller, adds a random score and lowers SoldierCount.
 */
using System.Collections;
using UnityEngine;

public class HoverTank1 : MonoBehaviour
{
	private Transform Dino;

	private Transform myTransform;

	public float distance;

	public float RegenValue;

	private bool action;

	private float Timer;

	private float health;

	private bool right;

	private bool dead;

	public int animnum;

	public ParticleSystem Bullets;

	public ParticleSystem ShotFX;

	public ParticleSystem DeadFX;

	public HP hp;

	private bool activated = true;

	private void Awake()
	{
		Dino = GameObject.FindWithTag("Player").transform;
		Dino.GetComponent<DinoController>().SoldierCount++;
		animnum = 0;
		myTransform = base.transform;
		Deactivate();
	}

	private void Update()
	{
		if (dead)
		{
			return;
		}
		// Dividing by 94 puts threshold 35 at about 57.4 units, 13 at about 35 units and 18 at
		// about 41 units.
		distance = (myTransform.position - Dino.position).sqrMagnitude / 94f;
		if (!(distance < 35f))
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
		if (distance < 60f)
		{
			Timer += Time.deltaTime;
			if (Timer > 2.5f)
			{
				// Every 2.5 seconds picks strafe 1, to its left, or 2, to its right; the 0 set in
				// Awake means no strafing until the first pick.
				animnum = Random.Range(1, 3);
				Timer = 0f;
			}
			RandomMove();
			health = hp.health;
			if (health <= 0f)
			{
				// dead is set first so later frames return at the top of Update.
				dead = true;
				DeleteP();
			}
			Vector3 toDino = myTransform.InverseTransformDirection(Dino.position - myTransform.position);
			toDino.y = 0f;
			myTransform.forward = base.transform.rotation * toDino;
			// Below 13 it pushes backward and sets speed to 3.5; from 18 up it pushes forward and
			// sets speed to 6; between 13 and 18 only strafing applies.
			if (distance < 13f)
			{
				myTransform.GetComponent<Rigidbody>().AddForce(-base.transform.forward * 20000f * Time.deltaTime);
				GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * 3.5f;
			}
			if (distance < 60f && distance > 18f)
			{
				myTransform.GetComponent<Rigidbody>().AddForce(base.transform.forward * 20000f * Time.deltaTime);
				GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * 6f;
			}
			// The action flag allows one Attack coroutine at a time: it shoots 0.5 seconds in and
			// clears the flag 1.5 seconds later, about one shot every two seconds.
			if (!action)
			{
				GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * 0.01f;
				action = true;
				StartCoroutine(Attack());
			}
		}
	}

	private void RandomMove()
	{
		if (animnum == 1)
		{
			myTransform.GetComponent<Rigidbody>().AddForce(-base.transform.right * 5000f * Time.deltaTime);
		}
		else if (animnum == 2)
		{
			myTransform.GetComponent<Rigidbody>().AddForce(base.transform.right * 5000f * Time.deltaTime);
		}
	}

	private IEnumerator Attack()
	{
		yield return new WaitForSeconds(0.5f);
		ShotFX.Emit(1);
		Bullets.Emit(1);
		yield return new WaitForSeconds(1.5f);
		action = false;
	}

	private void Activate()
	{
		foreach (Transform item in base.transform)
		{
			item.gameObject.SetActive(true);
		}
		GetComponent<Rigidbody>().AddForce(0f, 0.01f, 0f);
		activated = true;
	}

	private void Deactivate()
	{
		foreach (Transform item in base.transform)
		{
			item.gameObject.SetActive(false);
		}
		activated = false;
	}

	private void DeleteP()
	{
		Object.Instantiate(DeadFX, myTransform.position + new Vector3(0f, 0f, 0f), Quaternion.identity);
		Object.Destroy(base.gameObject, 0.1f);
		DinoController.RegenHPRobot(10f);
		// The base score is 20 to 34, since the int upper bound is exclusive.
		int score = Random.Range(20, 35);
		AllValues.CurrentScore += score * DinoController.Ratio;
		AllValues.TotalScore += score * DinoController.Ratio;
		Dino.GetComponent<DinoController>().SoldierCount--;
	}
}
