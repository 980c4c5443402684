/*
 * Relays trigger hits from boss parts. A sword part calls SetDamage(16) at most once per 0.8 s,
 * tracked in the player controller's shared HitTime. Any other part reports its CollNumber to the
 * scene's BossLast and, if IsDestroy is set, removes itself.
 */
using UnityEngine;

public class BossCollision : MonoBehaviour
{
    [SerializeField]
    private int CollNumber;

    [SerializeField]
    private bool IsDestroy;

    [SerializeField]
    private bool isSword;

    private DinoController _dinoController;

    private void Start()
    {
        _dinoController = FindObjectOfType<DinoController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isSword == true)
        {
            if ((Time.time - _dinoController.HitTime) > 0.8f)
            {
                _dinoController.HitTime = Time.time;
                DinoController.SetDamage(16f);
            }
        }
        else
        {
            FindObjectOfType<BossLast>().Collis = CollNumber;
            if (IsDestroy)
            {
                Destroy(transform.gameObject);
            }
        }
    }
}
