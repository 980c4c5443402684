/*
 * Applies particle hits to the PterController found in Awake: when a particle strikes an object
 * with a PterController, it emits ten feathers, subtracts 70 to 100 percent of damage from DinoHP
 * and reports the hit to the interface.
 */
using UnityEngine;

public class PterCollision : MonoBehaviour
{
	public float damage;

	private PterController _pterController;

	private void Awake()
	{
		_pterController = Object.FindObjectOfType<PterController>();
	}

	private void OnParticleCollision(GameObject other)
	{
		if (other.GetComponent<PterController>() != null)
		{
			_pterController.Feathers.Emit(10);
			_pterController.DinoHP -= Random.Range(damage * 0.7f, damage);
			_pterController.MyInterface.THitBird();
		}
	}
}
