/*
 * Spawns one prefab picked at random from Bots at this object's position, turned by a random 0,
 * 90, 180 or 270 degrees about y and put under this object's parent, then destroys itself.
 */
using UnityEngine;

public class BotSpawn : MonoBehaviour
{
    [SerializeField] private Object[] Bots;
    void Awake()
    {
        int BotT = Random.Range(0, Bots.Length);
        if (Bots[BotT] != null)
        {
            int[] Rot = new int[4] {0,90,180,270 };
            int Rotr = UnityEngine.Random.Range(0, 4);
            GameObject objArea = Instantiate(Bots[BotT], transform.position, Quaternion.identity * Quaternion.Euler(0, Rot[Rotr], 0)) as GameObject;

            if (transform.parent != null)
            {
                objArea.transform.parent = transform.parent.transform;
            }
        }
        // Runs even when the chosen slot is null, so the spawner always removes itself.
        Destroy(gameObject);
    }

}
