/*
 * Streams a tiled floor around a moving object. Awake lays out a (size+1)-by-(size+1) block of
 * random tiles, and Update compares DinoPos with the centre of its current 100-unit cell. When the
 * object gets more than 50 units from that centre, the centre moves one cell and a delayed
 * coroutine fills the shared Spawn fields with the three cells one step further in that direction.
 * SpawnCor then builds each of those cells that the built set does not yet hold. Tiles are never
 * removed, and each cell is keyed by a Vector2 whose y holds world z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MapGenerator : MonoBehaviour
{
    public GameObject DinoPos;
    public int size;
    public GameObject[] block;
    public float[] rots;
    public DinoController DinoController;
    public float temptime;
    public bool timeactivate;
    GameObject ob;
    GameObject ob1;
    GameObject ob2;
    GameObject sob;
    GameObject sob1;
    GameObject sob2;
    public bool endCombine;
    public int iComb;
    public bool Destroyed;
    public bool contin;
    public float PlayerX, PlayerY;
    public float MoveX, MoveY;
    public float Move_X, Move_Y;
    public float SpawnX, SpawnY;
    public float SpawnX1, SpawnY1;
    public float SpawnX2, SpawnY2;
    public bool End1, End2, End3;
    // Every place that holds a tile, so no second tile is built on it.
    HashSet<Vector2> built = new HashSet<Vector2>();

    void Awake()
    {
        temptime = 0;
        timeactivate = false;
        endCombine = false;
        Destroyed = false;
        contin = true;
        // Starting at -1 adds a row and a column on the low sides: size 3 covers -1 to 2 on both
        // axes, 16 tiles. Every key is a whole multiple of 100, so later keys compare exactly.
        for (int x = -1; x < size; x++)
        {
            for (int z = -1; z < size; z++)
            {
                built.Add(new Vector2(100 * x, 100 * z));
                GameObject objArea = Instantiate(block[Random.Range(0, block.Length)], new Vector3(100 * x, 0.2f, 100 * z), Quaternion.Euler(new Vector3(0, rots[Random.Range(0, rots.Length)], 0)));
                objArea.transform.parent = gameObject.transform;
                objArea.SetActive(true);
            }
        }
    }
    private void Update()
    {
        PlayerX = DinoPos.transform.position.x;
        PlayerY = DinoPos.transform.position.z;
        // Move_X and Move_Y start at zero and change by at most one cell per test per frame, so a
        // jump across several cells is caught up over several frames. Example: with centre 0, a
        // player at x 51 moves the centre to 100.
        if (PlayerX-50 > Move_X)
        {
            MoveX = Move_X;
            MoveY = Move_Y;
            Move_X += 100;
            StartCoroutine(PlayerX_50());
        }
        if (PlayerX+50 < Move_X)
        {
            MoveX = Move_X;
            MoveY = Move_Y;
            Move_X -= 100;
            StartCoroutine(PlayerX__50());
        }
        if (PlayerY-50 > Move_Y)
        {
            MoveY = Move_Y;
            MoveX = Move_X;
            Move_Y += 100;
            StartCoroutine(PlayerY_50());
        }
        if (PlayerY+50 < Move_Y)
        {
            MoveY = Move_Y;
            MoveX = Move_X;
            Move_Y -= 100;
            StartCoroutine(PlayerY__50());
        }
    }
    /// <summary>
    /// Reads the centre that Update has just set and, after 0.2 s, targets the column one cell past
    /// it: for centre 100 that is x = 200 at z = y, y + 100 and y - 100. The three coroutines below
    /// do the same for -x, +y and -y after 0.4, 0.6 and 0.8 s.
    /// </summary>
    IEnumerator PlayerX_50()
    {
        float x = Move_X, y = Move_Y;
        yield return new WaitForSeconds(0.2f);
        // Keeps the centre of this move, so a further move during the delay builds its own column.
        SpawnX = x + 100;
        SpawnY = y;
        SpawnY1 = SpawnY + 100;
        SpawnX1 = SpawnX;
        SpawnY2 = SpawnY - 100;
        SpawnX2 = SpawnX;
        // SpawnCor copies these fields before its first yield, so the next move can overwrite
        // them.
        StartCoroutine(SpawnCor());
    }
    IEnumerator PlayerX__50()
    {
        float x = Move_X, y = Move_Y;
        yield return new WaitForSeconds(0.4f);
        SpawnX = x - 100;
        SpawnY = y;
        SpawnY1 = SpawnY + 100;
        SpawnX1 = SpawnX;
        SpawnY2 = SpawnY - 100;
        SpawnX2 = SpawnX;
        StartCoroutine(SpawnCor());
    }
    IEnumerator PlayerY_50()
    {
        float x = Move_X, y = Move_Y;
        yield return new WaitForSeconds(0.6f);
        SpawnX = x;
        SpawnY = y + 100;
        SpawnX1 = SpawnX + 100;
        SpawnY1 = SpawnY;
        SpawnX2 = SpawnX - 100;
        SpawnY2 = SpawnY;
        StartCoroutine(SpawnCor());
    }
    IEnumerator PlayerY__50()
    {
        float x = Move_X, y = Move_Y;
        yield return new WaitForSeconds(0.8f);
        SpawnX = x;
        SpawnY = y - 100;
        SpawnX1 = SpawnX + 100;
        SpawnY1 = SpawnY;
        SpawnX2 = SpawnX - 100;
        SpawnY2 = SpawnY;
        StartCoroutine(SpawnCor());
    }
    /// <summary>
    /// Takes its three places from the shared fields at its start, so a later move cannot shift
    /// them; a place that already holds a tile is skipped.
    /// </summary>
    IEnumerator SpawnCor()
    {
        Vector2 at = new Vector2(SpawnX, SpawnY), at1 = new Vector2(SpawnX1, SpawnY1), at2 = new Vector2(SpawnX2, SpawnY2);
        Destroyed = false;
        yield return new WaitForSeconds(0.0015f);
        // HashSet.Add returns false for a cell already built, so each cell is built once even when
        // moves overlap or reverse.
        if (built.Add(at))
        {
            // Each new tile is parented first and activated after a short wait; ob, ob1 and ob2
            // hold only the latest tiles.
            ob = Instantiate(block[Random.Range(0, block.Length)], new Vector3(at.x, 0.2f, at.y), Quaternion.Euler(new Vector3(0, rots[Random.Range(0, rots.Length)], 0)));
            ob.transform.parent = gameObject.transform;
            yield return new WaitForFixedUpdate();
            ob.SetActive(true);
        }
        yield return new WaitForSeconds(0.0015f);
        if (built.Add(at1))
        {
            ob1 = Instantiate(block[Random.Range(0, block.Length)], new Vector3(at1.x, 0.2f, at1.y), Quaternion.Euler(new Vector3(0, rots[Random.Range(0, rots.Length)], 0)));
            ob1.transform.parent = gameObject.transform;
            yield return new WaitForSeconds(0.0015f);
            ob1.SetActive(true);
        }
        yield return new WaitForSeconds(0.0015f);
        if (built.Add(at2))
        {
            ob2 = Instantiate(block[Random.Range(0, block.Length)], new Vector3(at2.x, 0.2f, at2.y), Quaternion.Euler(new Vector3(0, rots[Random.Range(0, rots.Length)], 0)));
            ob2.transform.parent = gameObject.transform;
            yield return new WaitForSeconds(0.0015f);
            ob2.SetActive(true);
        }
        End2 = true;
        contin = true;
    }
}
