/*
 * Adds this object's transform to the player-tagged DinoController's EnemyList once on wake, then
 * removes this component.
 */
using UnityEngine;

public class AddtoList : MonoBehaviour
{
    private DinoController Dino;

    private void Awake()
    {
        this.Dino = GameObject.FindWithTag("Player").transform.GetComponent<DinoController>();
        this.Dino.EnemyList.Add(base.transform);
        Destroy(this);
    }
}
