/*
 * Turns a helicopter enemy and its gun toward the player each frame once in range, and fires
 * bullet and muzzle particles every quarter second while closer.
 */
using UnityEngine;

public class HeliHard : MonoBehaviour
{
	[SerializeField]
	private GameObject AnimModel;

	private Transform Dino;

	public Transform myTransform;

	public Transform Gun;

	public float distance;

	private bool action;

	public ParticleSystem Bullets;

	public ParticleSystem ShotFX;

	private Animation MyAnim;

	private float TempAttackTime;

	private void Awake()
	{
		Dino = GameObject.FindWithTag("Player").transform;
		Dino.GetComponent<DinoController>().SoldierCount++;
		MyAnim = AnimModel.GetComponent<Animation>();
	}

	private void Update()
	{
		distance = (myTransform.position - Dino.position).sqrMagnitude;
		// 6200 is a squared distance, about 78.7 units; the firing limit 2310 is about 48.1 units.
		if (!(distance < 6200f))
		{
			return;
		}
		// Rotating the local direction back by the gun's rotation gives the world direction again,
		// so the gun points straight at the player.
		Gun.forward = Gun.rotation * Gun.InverseTransformDirection(Dino.position - Gun.position);
		Vector3 toDino = myTransform.InverseTransformDirection(Dino.position - myTransform.position);
		// The body's direction is flattened on its own up axis, not the world's.
		toDino.y = 0f;
		myTransform.forward = myTransform.rotation * toDino;
		if (distance < 2310f && !action)
		{
			MyAnim.Play("Attack");
			TempAttackTime += Time.deltaTime;
			if (TempAttackTime > 0.25)
			{
				SoundManager.Play(4);
				TempAttackTime = 0f;
				ShotFX.Emit(1);
				Bullets.Emit(1);
			}
		}
	}
}
