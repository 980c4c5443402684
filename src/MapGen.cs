/*
 * Builds a fixed square map once in Awake: a size-by-size grid of tile prefabs spaced 100 units
 * apart at height 0.2, all parented to this object and then statically batched. Corner, edge and
 * spawn tiles get fixed orientations tilted -90 on x. Interior tiles get a random prefab from
 * block and a random yaw from rots. The Player-tagged object is moved onto the spawn tile.
 */
using UnityEngine;


public class MapGen : MonoBehaviour
{
    Transform Dino;
    public int size;
    public Object[] block;
    public float[] rots;
    public Object BlockCorner;
    public Object BlockSide;
    public Object BlockSpawn;
    void Awake()
    {
        // Needs an object tagged Player in the scene when Awake runs.
        Dino = GameObject.FindWithTag("Player").transform;
            for (int x = 0; x < size; x++)
            {
                for (int z = 0; z < size; z++)
                {
                  // The tests run in order, so corners win over the spawn and edge tests. The four
                  // corners use yaw 180, 90, 270 and 0 in the order checked.
                  if (x ==0 && z==0)
                    {
                     GameObject objArea = Instantiate(BlockCorner, new Vector3(100 * x, 0.2f, 100 *z), Quaternion.Euler(new Vector3(-90, 180,0))) as GameObject;
                        objArea.transform.parent = gameObject.transform;
                    }
                    else
                    if (x == size-1 && z == 0)
                    {
                        GameObject objArea = Instantiate(BlockCorner, new Vector3(100 * x, 0.2f, 100 * z), Quaternion.Euler(new Vector3(-90, 90, 0))) as GameObject;
                        objArea.transform.parent = gameObject.transform;
                    }
                    else
                    if (x == 0 && z == size-1)
                    {
                        GameObject objArea = Instantiate(BlockCorner, new Vector3(100 * x, 0.2f, 100 * z), Quaternion.Euler(new Vector3(-90, 270, 0))) as GameObject;
                        objArea.transform.parent = gameObject.transform;
                    }
                    else
                    if (x == size - 1 && z == size-1)
                    {
                        GameObject objArea = Instantiate(BlockCorner, new Vector3(100 * x, 0.2f, 100 * z), Quaternion.Euler(new Vector3(-90, 0, 0))) as GameObject;
                        objArea.transform.parent = gameObject.transform;
                    }
                    else
                    if (z == Mathf.Round(size/2) && x == 0)
                    {
                        // size/2 is integer division done before Mathf.Round, so size 5 gives z =
                        // 2, and both the spawn tile and the player sit at (0, 0, 200). For size 2
                        // that cell is a corner, so no spawn tile is built and the player is not
                        // moved.
                        GameObject objArea = Instantiate(BlockSpawn, new Vector3(100 * x, 0.2f, 100 * z), Quaternion.Euler(new Vector3(-90, 180, 0))) as GameObject;
                        objArea.transform.parent = gameObject.transform;
                        Dino.transform.position = new Vector3(0, 0, Mathf.Round(size / 2)*100);
                    }
                    else
                    if (z == 0 || z == size - 1)
                    {
                        // The bottom and top rows use yaw 90 and -90; the left and right columns
                        // below use 180 and 0.
                        if (z == 0)
                        {
                            GameObject objArea = Instantiate(BlockSide, new Vector3(100 * x, 0.2f, 100 * z), Quaternion.Euler(new Vector3(-90, 90, 0))) as GameObject;
                            objArea.transform.parent = gameObject.transform;
                        }
                        if (z == size - 1)
                        {
                            GameObject objArea = Instantiate(BlockSide, new Vector3(100 * x, 0.2f, 100 * z), Quaternion.Euler(new Vector3(-90, -90, 0))) as GameObject;
                            objArea.transform.parent = gameObject.transform;
                        }
                    }
                    else
                    if (x == 0 || x == size - 1)
                    {
                        if (x == 0)
                        {
                            GameObject objArea = Instantiate(BlockSide, new Vector3(100 * x, 0.2f, 100 * z), Quaternion.Euler(new Vector3(-90, 180, 0))) as GameObject;
                        objArea.transform.parent = gameObject.transform;
                        }
                        if (x == size - 1)
                        {
                            GameObject objArea = Instantiate(BlockSide, new Vector3(100 * x, 0.2f, 100 * z), Quaternion.Euler(new Vector3(-90, 0, 0))) as GameObject;
                        objArea.transform.parent = gameObject.transform;
                        }
                    }
                    else
                    {
                        // block and rots must not be empty, since Random.Range picks an index
                        // below their lengths. Unlike the border tiles, interior tiles are not
                        // tilted on x.
                        GameObject objArea = Instantiate(block[Random.Range(0, block.Length)], new Vector3(100 * x, 0.2f, 100 * z), Quaternion.Euler(new Vector3(0, rots[Random.Range(0, rots.Length)], 0))) as GameObject;
                        objArea.transform.parent = gameObject.transform;
                    }
                }
            }
        
        // Must come after every tile is parented, since it combines the meshes found under this
        // object.
        StaticBatchingUtility.Combine(gameObject);
    }
}
