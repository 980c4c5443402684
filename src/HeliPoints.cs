/*
 * Flies a helicopter to the child point nearest the player and drops up to two random bots there.
 * HeliSpawnBot starts Spawn only while RedyToSpawn is set, which blocks overlapping runs until
 * Spawn ends about ten seconds later. While Flying, Update eases the helicopter and a dust effect
 * toward the chosen point. That point is raised 50 units after the drop and lowered back at the
 * end.
 */
using System.Collections;
using UnityEngine;

public class HeliPoints : MonoBehaviour
{
	private GameObject Helicopter;

	private GameObject DirtHeliFX;

	[SerializeField]
	private Object[] Bots;

	private Transform[] Points;

	private bool Flying;

	private Transform PointToSpawn;

	private bool RedyToSpawn = true;

	private void Awake()
	{
		DirtHeliFX = GameObject.Find("HeliAir").gameObject;
		Helicopter = GameObject.Find("helicopter").gameObject;
		// Only direct children are collected, in child order; Points[0] is Spawn's first
		// candidate.
		Points = new Transform[base.transform.childCount];
		for (int i = 0; i < base.transform.childCount; i++)
		{
			Points[i] = base.transform.GetChild(i);
		}
	}

	public void HeliSpawnBot(int coB)
	{
		if (RedyToSpawn)
		{
			Helicopter.SetActive(true);
			RedyToSpawn = false;
			// Counts above 2 are clamped to 2; zero or less drops no bots but still flies.
			if (coB > 2)
			{
				coB = 2;
			}
			StartCoroutine(Spawn(coB));
		}
	}

	private void Update()
	{
		if (Flying)
		{
			DirtHeliFX.transform.position = Vector3.Slerp(DirtHeliFX.transform.position, new Vector3(PointToSpawn.position.x, 1f, PointToSpawn.position.z), Time.deltaTime * 1f);
			Helicopter.transform.position = Vector3.Slerp(Helicopter.transform.position, PointToSpawn.position + new Vector3(0f, 7f, 0f), Time.deltaTime * 1f);
		}
	}

	private IEnumerator Spawn(int countBots)
	{
		Transform Dino = GameObject.FindWithTag("Player").transform;
		PointToSpawn = Points[0];
		DirtHeliFX.SetActive(true);
		DirtHeliFX.transform.position = Dino.position;
		SoundManager.PlayOther(1);
		foreach (Transform point in Points)
		{
			// A point replaces the choice only if strictly closer, so on a tie the earlier point
			// stays.
			if (Vector3.Distance(PointToSpawn.transform.position, Dino.position) > Vector3.Distance(point.position, Dino.position))
			{
				PointToSpawn = point;
			}
		}
		Vector3 worldLookDirection = Dino.position - Helicopter.transform.position;
		Vector3 localLookDirection = Helicopter.transform.InverseTransformDirection(worldLookDirection);
		localLookDirection.y = 0f;
		Helicopter.transform.forward = Helicopter.transform.rotation * localLookDirection;
		// Starting 50 units above the point lets Update ease it down to 7 units above.
		Helicopter.transform.position = PointToSpawn.transform.position + new Vector3(0f, 50f, 0f);
		Flying = true;
		yield return new WaitForSeconds(5f);
		for (int i = 0; i < countBots; i++)
		{
			int bot = Random.Range(0, Bots.Length);
			if (Bots[bot] != null)
			{
				// Offsets are whole numbers from -6 to 5 along world forward.
				Object.Instantiate(Bots[bot], PointToSpawn.position + Vector3.forward * Random.Range(-6, 6), base.transform.rotation);
			}
		}
		PointToSpawn.transform.position += new Vector3(0f, 50f, 0f);
		// The waits add to 10 seconds: 5 before the drop, 1.2 before the dust hides, 3.8 before
		// reset.
		yield return new WaitForSeconds(1.2f);
		DirtHeliFX.SetActive(false);
		yield return new WaitForSeconds(3.8f);
		PointToSpawn.transform.position -= new Vector3(0f, 50f, 0f);
		Flying = false;
		RedyToSpawn = true;
		Helicopter.SetActive(false);
	}
}
