using UnityEngine;

/// <summary>
/// Camera cuts: DinoController calls CamToCam, then sets CurrCamPos and SwitchPos 2. The camera
/// glides to CamPoints[CurrCamPos] and holds there (SwitchPos 2), glides back (SwitchPos 1), then
/// goes back to its follow script and the dino is released (SwitchPos 0).
/// </summary>
public class Mission : MonoBehaviour
{
    public float MyTimerSlerp;
    public int CurrCamPos;
    public int SwitchPos;

    // Index n is the point for the camera trigger named "n".
    [SerializeField] private Transform[] CamPoints;

    private Transform MyCam;
    private CameraFollowBall CamFollow;
    private DinoController Dino;
    private Vector3 BackPos;
    private Quaternion BackRot;

    private void Awake()
    {
        MyCam = GameObject.Find("Camera").transform;
        CamFollow = MyCam.GetComponent<CameraFollowBall>();
        Dino = FindObjectOfType<DinoController>();
    }

    /// <summary>
    /// Takes the camera off its follow script and keeps where it was, for the glide back.
    /// </summary>
    public void CamToCam()
    {
        CamFollow.enabled = false;
        BackPos = MyCam.position;
        BackRot = MyCam.rotation;
    }

    private void FixedUpdate()
    {
        if (SwitchPos == 2)
        {
            SlerpCam(CamPoints[CurrCamPos].position, CamPoints[CurrCamPos].rotation);
            // About a second of glide, then the camera holds on the point for three more.
            if (MyTimerSlerp > 4f)
            {
                MyTimerSlerp = 0f;
                SwitchPos = 1;
            }
        }
        else if (SwitchPos == 1)
        {
            SlerpCam(BackPos, BackRot);
            if (MyTimerSlerp > 0.92f)
            {
                CamFollow.enabled = true;
                Dino.OverlayBLIMG.gameObject.SetActive(true);
                Dino.ActCam = false;
                SwitchPos = 0;
            }
        }
    }

    /// <summary>
    /// As MainMenu.SlerpCam: each step covers 8 × deltaTime of the remaining way.
    /// </summary>
    void SlerpCam(Vector3 pos, Quaternion rot)
    {
        MyTimerSlerp += Time.deltaTime;
        MyCam.rotation = Quaternion.Slerp(MyCam.rotation, rot, Time.deltaTime * 8f);
        MyCam.position = Vector3.Slerp(MyCam.position, pos, Time.deltaTime * 8f);
    }
}
