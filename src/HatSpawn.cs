/*
 * Puts one random hat on the head on Awake, parents it there, then removes this component so it
 * runs once.
 */
using UnityEngine;

public class HatSpawn : MonoBehaviour
{
	[SerializeField]
	private Transform Head;

	[SerializeField]
	private Object[] Hats;

	[SerializeField]
	private bool male;

	private void Awake()
	{
		if (!male)
		{
			// The int upper bound is exclusive, so non-male picks indices 0 to 10 and male picks 6
			// to the last.
			GameObject hat = Object.Instantiate(Hats[Random.Range(0, 11)], Head.position, base.transform.rotation) as GameObject;
			hat.transform.parent = Head.transform;
		}
		else
		{
			GameObject hat = Object.Instantiate(Hats[Random.Range(6, Hats.Length)], Head.position, base.transform.rotation) as GameObject;
			hat.transform.parent = Head.transform;
		}
		Object.Destroy(this);
	}
}
