/*
 * Removes itself after 0.5 s, plays a player sound and raises OverlayBL.
 */
using UnityEngine;

public class BoomDestroy : MonoBehaviour
{
    private void Awake()
    {
        Destroy(base.gameObject, 0.5f);
        DinoController.audioS[2].Play();
        DinoController.OverlayBL += 0.9f;
    }
}
