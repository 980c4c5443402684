/*
 * Spawns one random plant from Plants here as a child, tipped -90° on X with a random Y rotation;
 * a null entry spawns nothing.
 */
using UnityEngine;

public class PlantSpawn : MonoBehaviour
{
	public Object[] Plants;

	void Awake()
    {
        int N = Random.Range(0, Plants.Length);
        if(Plants[N] != null)
        {
            GameObject Plant = Instantiate(Plants[N], transform.position, Quaternion.Euler(new Vector3(-90, Random.Range(0, 360)))) as GameObject;
            Plant.transform.parent = gameObject.transform;
        }
    }
}
