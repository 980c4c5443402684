/*
 * Holds a destructible object's health, scaled once in Start by the controller's Ratio, and
 * carries out its destruction: effects, an optional ruin model, collider removal, a delayed
 * destroy and score.
 */
using UnityEngine;

public class HP : MonoBehaviour
{
	public float health;

	public float healthConst;

	[SerializeField]
	private ParticleSystem HouseFX;

	[SerializeField]
	private GameObject DestroyModel;

	[SerializeField]
	private GameObject GeneralModel;

	[SerializeField]
	private bool isPter;

	[SerializeField]
	public int ObScore;

	public float Time = 1.6f;

	[SerializeField]
	private float _90 = -90f;

	private void Awake()
	{
		if (HouseFX != null)
		{
			HouseFX.Stop();
			HouseFX.time = 0f;
			HouseFX.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		// Ratio scales score and health alike, and healthConst keeps the scaled start value; with
		// Ratio 2 and health 50, both health and healthConst become 100.
		ObScore *= DinoController.Ratio;
		health *= DinoController.Ratio;
		healthConst = health;
	}

	public void Destroy()
	{
		HouseFX.gameObject.SetActive(true);
		HouseFX.Play();
		if (DestroyModel != null)
		{
			Object.Destroy(GeneralModel);
			GameObject ruin = Object.Instantiate(DestroyModel, base.transform.position, Quaternion.Euler(_90, base.transform.rotation.eulerAngles.y, 0f));
			ruin.transform.parent = base.transform;
			if (ruin.transform.GetComponent<Animation>()["HouseDestroy1"] != null)
			{
				ruin.transform.GetComponent<Animation>()["HouseDestroy1"].speed = 0.4f;
			}
			// A ruin model adds two seconds to the delay, so the default 1.6 becomes 3.6 seconds.
			Time += 2f;
		}
		if (base.transform.Find("HouseShadow") != null)
		{
			Object.Destroy(base.transform.Find("HouseShadow").gameObject);
		}
		foreach (Collider collider in GetComponents<Collider>())
		{
			Object.Destroy(collider);
		}
		if (isPter)
		{
			Object.FindObjectOfType<Interface>().StarsCount++;
		}
		Object.Destroy(base.gameObject, Time);
		AllValues.CurrentScore += ObScore;
		AllValues.TotalScore += ObScore;
		// Only the total score is written to PlayerPrefs here.
		PlayerPrefs.SetInt("TotalScore", AllValues.TotalScore);
	}
}
