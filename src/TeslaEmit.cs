/*
 * Turns a particle object on and aims it at the player within about 28.3 units (squared distance
 * 800), and turns it off beyond that. While the player is near, it also triggers a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeslaEmit : MonoBehaviour {

    [SerializeField]
    private Transform PSys;
    
    private Transform Dino;
    private Transform myTransform;
    /// <summary>
    /// Being static, this flag is shared by every emitter, so one Sound coroutine at a time covers
    /// all of them.
    /// </summary>
    private static bool isPlayingSound = false;
    
    private void Start()
    {
        myTransform = transform;
        Dino = GameObject.FindWithTag("Player").transform;
    }

	private void Update () {
        if ((myTransform.position - Dino.position).sqrMagnitude < 800f)
        {
            if (PSys != null)
            {
                if(!isPlayingSound)
                {
                    StartCoroutine(Sound());
                }

                if (!PSys.gameObject.activeSelf)
                {
                    PSys.gameObject.SetActive(true);
                }

                PSys.LookAt(Dino);
            }
        }
        else
        {
            if (PSys != null)
            {
                if (PSys.gameObject.activeSelf)
                {
                    PSys.gameObject.SetActive(false);
                }
            }
        }
    }

    IEnumerator Sound()
    {
        isPlayingSound = true;
        SoundManager.Play(6);
        yield return new WaitForSeconds(0.65f);
        isPlayingSound = false;
    }

    /// <summary>
    /// Disabling the object stops its coroutines, so the flag is cleared here or it would stay
    /// true.
    /// </summary>
    private void OnDisable()
    {
        isPlayingSound = false;
    }
}
