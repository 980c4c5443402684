/*
 * Plays an optional death effect and removes shadow and collider when Hide is called, destroying
 * the object after HideTime and awarding 1 or 2 points times Ratio.
 */
using UnityEngine;

public class Hide5sec : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem DeadFX;

	[SerializeField]
	private GameObject Shadow;

	[SerializeField]
	private float HideTime = 1.1f;

	private void Awake()
	{
		if (DeadFX != null)
		{
			DeadFX.Stop();
			DeadFX.time = 0f;
		}
	}

	public void Hide()
	{
		if (DeadFX != null)
		{
			DeadFX.Play();
		}
		if (Shadow != null)
		{
			UnityEngine.Object.Destroy(Shadow);
		}
		UnityEngine.Object.Destroy(GetComponent<Collider>());
		UnityEngine.Object.Destroy(base.gameObject, HideTime);
		// The int upper bound is exclusive, so the base is 1 or 2.
		int score = Random.Range(1, 3) * DinoController.Ratio;
		AllValues.CurrentScore += score;
		AllValues.TotalScore += score;
	}
}
