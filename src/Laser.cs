/*
 * Moves a laser toward the object named Dino at 5 units per second, yawing its body toward Dino
 * and the laserTr child toward the object named Camera.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
	private Transform Dino;

	private Transform MCam;

	private Transform myTransform;

	[SerializeField]
	private Transform laserTr;

	private void Start()
	{
		Dino = GameObject.Find("Dino").transform;
		MCam = GameObject.Find("Camera").transform;
		myTransform = base.transform;
	}

	private void Update()
	{
		myTransform.forward = Dino.position - myTransform.position;
		myTransform.eulerAngles = new Vector3(0f, myTransform.eulerAngles.y, 0f);
		laserTr.forward = MCam.position - myTransform.position;
		// Only local yaw is kept, so the beam turns about its vertical axis alone.
		laserTr.localEulerAngles = new Vector3(0f, laserTr.localEulerAngles.y, 0f);
		myTransform.position += myTransform.forward * Time.deltaTime * 5f;
	}
}
