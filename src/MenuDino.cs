/*
 * Keeps a menu dinosaur idle in place, makes its parent's scale pulse and then settle, and cycles
 * it through four idle animations. Start reads the target size from AllValues. Update pulses the
 * parent's scale for 0.4 seconds and then eases it back to that size. FixedUpdate counts StayTime
 * up from a negative value, and when it passes zero it picks the next clip and resets the
 * countdown from that clip's length. Every physics step it then starts the coroutine for the
 * current clip.
 */
using UnityEngine;
using System.Collections;

public class MenuDino : MonoBehaviour {

	public float StayTime;
    public int numberan;
    public float AnimTime;
    public int Dsize;
    public Transform GeneralModel;
	
	void Awake () 
	{
		// With the body kinematic, rotation frozen and gravity off, physics cannot move or turn
		// it.
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().freezeRotation = true;
		GetComponent<Rigidbody>().useGravity = false;
        numberan = 2;

    }
	void Start () {
        Dsize = AllValues.DinoSizeValue;
        transform.parent.transform.localScale = new Vector3(Dsize, Dsize, Dsize);
    }

    void Update()
    {
        if (AnimTime < 0.4f)
        {
            AnimTime = AnimTime + Time.deltaTime;
            // Scale swings by ±1 around Dsize, so a Dsize of 3 gives scales between 2 and 4.
            float GetSize = Dsize + Mathf.Sin(Time.time * 15);
            transform.parent.transform.localScale = new Vector3(GetSize, GetSize, GetSize);
        }
        else
        {
            float GetSize = transform.parent.transform.localScale.x;
            // Both vectors lie on the same diagonal, so each frame closes 10% of the gap: from 4
            // toward 3 the next frame gives 3.9.
            transform.parent.transform.localScale = Vector3.Slerp(new Vector3(GetSize, GetSize, GetSize), new Vector3(Dsize, Dsize, Dsize), 0.1f);
        }

    }
    
	void FixedUpdate () 
	{
		StayTime = StayTime + Time.deltaTime;
		// A negative StayTime is the time left on the current clip.
		if (StayTime >0)
		{

            // After clip 1, 3 or 4, the dinosaur returns to clip 2 for a random whole 6 to 11
            // seconds.
            if((numberan == 1)|| (numberan == 3) || (numberan == 4))
            { StayTime = -UnityEngine.Random.Range(6,12); numberan = 2; }
            else
            {
                // This gives 1 to 4; drawing 2 leaves StayTime positive, so the next step draws
                // again.
                numberan = UnityEngine.Random.Range(1, 5);

                if (numberan == 1)
                {
                    // A Stay1 clip 2 seconds long sets StayTime to -5.
                    StayTime = -GeneralModel.GetComponent<Animation>().GetClip("Stay1").length * 2.5f;
                }
                if (numberan == 3)
                {
                    StayTime = -GeneralModel.GetComponent<Animation>().GetClip("Stay3").length * 1.8f;
                }
                if (numberan == 4)
                {
                    StayTime = -GeneralModel.GetComponent<Animation>().GetClip("Stay4").length * 1.98f;
                }
            }

        }
        switch (numberan)
        {
            case (1):
                StartCoroutine(Stay1());
                break;
            case (3):
                StartCoroutine(Stay3());
                break;
            case (4):
                StartCoroutine(Stay4());
                break;
            default:
                StartCoroutine(Stay2());
                break;
        }

    }

    IEnumerator Stay1()
    {
        // With speed 0.4, one playback takes 2.5 times the clip length, which matches this wait;
        // Stay3 and Stay4 wait slightly less than one playback at 0.5.
        GeneralModel.GetComponent<Animation>()["Stay1"].speed = 0.4f;
        GeneralModel.GetComponent<Animation>().CrossFade("Stay1");
        yield return new WaitForSeconds(GeneralModel.GetComponent<Animation>().GetClip("Stay1").length * 2.5f);
        
    }

    IEnumerator Stay2()
    {
        GeneralModel.GetComponent<Animation>()["Stay2"].speed = 0.5f;
        GeneralModel.GetComponent<Animation>()["Stay2"].blendMode = AnimationBlendMode.Blend;
        GeneralModel.GetComponent<Animation>().CrossFade("Stay2");
        yield return new WaitForSeconds(GeneralModel.GetComponent<Animation>().GetClip("Stay2").length * 2f);
    }

    IEnumerator Stay3()
    {
        GeneralModel.GetComponent<Animation>()["Stay3"].speed = 0.5f;
        GeneralModel.GetComponent<Animation>().CrossFade("Stay3");
        yield return new WaitForSeconds(GeneralModel.GetComponent<Animation>().GetClip("Stay3").length * 1.8f);
    }

    IEnumerator Stay4()
    {
        GeneralModel.GetComponent<Animation>()["Stay4"].speed = 0.5f;
        GeneralModel.GetComponent<Animation>().CrossFade("Stay4");
        yield return new WaitForSeconds(GeneralModel.GetComponent<Animation>().GetClip("Stay4").length * 1.98f);
    }
}
