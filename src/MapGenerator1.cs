/*
 * Builds a square grid of 100-unit ground tiles at start, then keeps extending the ground as
 * DinoPos moves. Update tracks the tile centre nearest that object, and when the object passes 50
 * units beyond it, shifts the centre by one tile and works out three spawn points one tile further
 * ahead. Setting Destroyed while contin is true starts SpawnCor, which creates the three tiles.
 * Update then parents them and starts three staggered coroutines that switch their children on and
 * static-batch them. The flags End1, End2, contin and timeactivate order these steps so one cycle
 * ends before the next begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapGenerator1 : MonoBehaviour
{
	public GameObject DinoPos;
	public int size;
	public GameObject[] block;
	public GameObject[] Startblock;
	public float[] rots;
	public DinoController DinoController;
	public float temptime;
	public bool timeactivate;
	
	private GameObject ob;
	private GameObject ob1;
	private GameObject ob2;
	
    public bool endCombine = false;
    public int iComb = 0;
    public bool Destroyed = false;
    public bool contin = true;

    public float PlayerX, PlayerY;
    public float MoveX, MoveY;
    public float Move_X, Move_Y;
    public float SpawnX, SpawnY;
    public float SpawnX1, SpawnY1;
    public float SpawnX2, SpawnY2;

    public bool End1 = false;
    public bool End2 = false;
    public bool End3 = false;
    // Every place that holds a tile, so no second tile is built on it.
    private HashSet<Vector2> built = new HashSet<Vector2>();

    void Awake()
    {
		temptime = 0;
		timeactivate = false;
		endCombine = false;
		Destroyed = false;
		contin = true;
		
		// Tile (i, j) sits at x = i*100, z = j*100, so with size 3 the centres are 0, 100 and 200
		// on each axis; each tile gets a random prefab and a random Y rotation taken from rots.
		for (int i = 0; i < size; i++)
		{			
			for (int j = 0; j < size; j++)
			{
				built.Add(new Vector2(i*100, j*100));
				GameObject bl = Instantiate (
					Startblock[Random.Range(0, Startblock.Length)], 
					new Vector3(i*100, 0.2f, j*100), 
					Quaternion.Euler(new Vector3(0, rots[Random.Range(0, rots.Length)])));
				StaticBatchingUtility.Combine (bl);
				bl.transform.parent = gameObject.transform;
			}
		}
	}

    void Update()
    {

        PlayerX = Mathf.Floor(DinoPos.transform.position.x);
        PlayerY = Mathf.Floor(DinoPos.transform.position.z);

		
        // Move_X/Move_Y is the current tile centre, and crossing more than half a tile past it
        // moves it by 100. Example: Move_X = 0 with the object at x = 51 gives 1 > 0, so Move_X
        // becomes 100, the tile ahead is at x = 200 and its side neighbours are at Move_Y ± 100.
        if (PlayerX - 50 > Move_X)
        {
			// MoveX/MoveY keep the centre from before the shift.
			MoveX = Move_X;
			MoveY = Move_Y;
            Move_X += 100;
            Destroyed = true;
            SpawnX = Move_X + 100; 
			SpawnY = Move_Y;

			SpawnY1 = SpawnY + 100; 
			SpawnX1 = SpawnX;
			
			SpawnY2 = SpawnY - 100; 
			SpawnX2 = SpawnX;
			

        }
        if (PlayerX + 50 < Move_X)
        {
			MoveX = Move_X;
			MoveY = Move_Y;
            Move_X -= 100;
            Destroyed = true;
            SpawnX = Move_X - 100; 
			SpawnY = Move_Y;
			
			SpawnY1 = SpawnY + 100; 
			SpawnX1 = SpawnX;
			
			SpawnY2 = SpawnY - 100; 
			SpawnX2 = SpawnX;

        }
        // The Z axis, stored in the Y-named fields, works the same way, with the two side spawn
        // points offset along X instead.
        if (PlayerY - 50 > Move_Y)
        {
	        MoveY = Move_Y;
			MoveX = Move_X;
            Move_Y += 100;
            Destroyed = true;
	        SpawnX = Move_X; 
			SpawnY = Move_Y + 100;
			
			SpawnX1 = SpawnX + 100; 
			SpawnY1 = SpawnY;
			
			SpawnX2 = SpawnX - 100; 
			SpawnY2 = SpawnY;
        }
        if (PlayerY + 50 < Move_Y)
        {
	        MoveY = Move_Y;
			MoveX = Move_X;
            Move_Y -= 100;
            Destroyed = true;
            SpawnX = Move_X; 
			SpawnY = Move_Y - 100;
			
			SpawnX1 = SpawnX + 100; 
			SpawnY1 = SpawnY;
			
			SpawnX2 = SpawnX - 100; 
			SpawnY2= SpawnY;
        }
		
		
		// Destroyed becomes true when a tile border is crossed above, or when a spawned tile vanishes
		// during its reveal. Clearing contin keeps this block from starting another SpawnCor until a
		// reveal coroutine sets contin back.
		if(Destroyed && contin)
		{
			contin = false;
			endCombine = false;
			End1 = false;
			End2 = false;
			End3 = false;
			
			StartCoroutine(SpawnCor());

			timeactivate = true;
		}

		
		if(timeactivate)
		{
			temptime += Time.deltaTime;
        }

		// End2 is raised only after SpawnCor has created all three tiles, and End1 stays false
		// until RevealTile finishes, so this runs once per cycle. The 0.05 s timer condition is
		// already met once SpawnCor's 0.3 s of waits end.
		if(temptime > 0.05f && End1 == false && End2 == true)
		{
			temptime = 0;
			timeactivate = false;
							
			if (ob != null)
				ob.transform.parent = gameObject.transform;
			StartCoroutine(RevealTile());
			
			if (ob1 != null)
				ob1.transform.parent = gameObject.transform;
			StartCoroutine(RevealTile1());
			
			if (ob2 != null)
				ob2.transform.parent = gameObject.transform;
			StartCoroutine(RevealTile2());
		}
		
    }

    /// <summary>
    /// Creates the three tiles 0.1 s apart into ob, ob1 and ob2, which Update reads once End2 is
    /// set; a place that already holds a tile leaves its field null.
    /// </summary>
    private IEnumerator SpawnCor()
		{
			yield return new WaitForSeconds(0.1f);
			ob = null;
			if (built.Add(new Vector2(SpawnX, SpawnY)))
			{
				ob = Instantiate (
				block[Random.Range(0,block.Length)], 
				new Vector3(SpawnX, 0.2f, SpawnY), 
				Quaternion.Euler(new Vector3(0, rots[Random.Range(0,rots.Length)])));
			}
			
			yield return new WaitForSeconds(0.1f);

			ob1 = null;
			if (built.Add(new Vector2(SpawnX1, SpawnY1)))
			{
				ob1 = Instantiate (
				block[Random.Range(0,block.Length)], 
				new Vector3(SpawnX1, 0.2f, SpawnY1), 
				Quaternion.Euler(new Vector3(0, rots[Random.Range(0,rots.Length)])));
				

			}
			
			yield return new WaitForSeconds(0.1f);

			ob2 = null;
			if (built.Add(new Vector2(SpawnX2, SpawnY2)))
			{
				ob2 = Instantiate (
				block[Random.Range(0,block.Length)], 
				new Vector3(SpawnX2, 0.2f, SpawnY2), 
				Quaternion.Euler(new Vector3(0, rots[Random.Range(0,rots.Length)])));
				

			}
			
			End2 = true;

		}

    /// <summary>
    /// Clears Destroyed first, so the trigger in Update can fire again only if this tile disappears
    /// mid-loop. Children 1 to childCount-2 are switched on one per wait, and the first and last
    /// child are left as they are. iComb, shared with the other two reveal coroutines, marks the
    /// last batch point: starting at 5, the first Combine is at i = 16, then after every further 11
    /// children, and always at the final index. Example: 20 children reveals 1..18 and combines at
    /// 16 and 18.
    /// </summary>
    private IEnumerator RevealTile() 
		{
			Destroyed = false;
			yield return new WaitForSeconds(0.1f);
			if(ob != null)
			{
				int ChC = ob.transform.childCount - 1;
				iComb = 5;
				for (int i = 1; i < ChC; i++) 
				{
					yield return new WaitForSeconds(0.001f);
					if(ob != null)
					{
						ob.transform.GetChild(i).gameObject.SetActive(true);

						if(i > iComb + 10 || i == (ob.transform.childCount - 2))
						{
							iComb = i;
							StaticBatchingUtility.Combine (ob);
						}
					}
					else
					{
						Destroyed = true;
						break;
					}
				}
			}
			endCombine = true;
			contin = true;
			timeactivate = true;

			// Only this coroutine raises End1, which keeps Update from parenting and restarting
			// the reveals until the next spawn resets it.
			End1 = true;
		}
		
    /// <summary>
    /// Same reveal as RevealTile, with a 0.2 s start delay and 0.02 s per child; it does not
    /// touch Destroyed at its start.
    /// </summary>
    private IEnumerator RevealTile1() 
		{
			yield return new WaitForSeconds(0.2f);
			if(ob1 != null)
			{
				int ChC = ob1.transform.childCount - 1;
				iComb = 5;
				for (int i = 1; i < ChC; i++) 
				{
					yield return new WaitForSeconds(0.02f);
					if(ob1 != null)
					{
						ob1.transform.GetChild(i).gameObject.SetActive(true);

						if(i > iComb + 10 || i == (ob1.transform.childCount - 2))
						{
							iComb = i;
							StaticBatchingUtility.Combine (ob1);
						}

					}
					else
					{
						Destroyed = true;
						break;
					}
				}
			}
			endCombine = true;
			contin = true;
			timeactivate = true;
		}
		
    /// <summary>
    /// Third reveal, with a 0.3 s delay and 0.03 s per child; unlike the other two it does not
    /// restart the timer.
    /// </summary>
    private IEnumerator RevealTile2() 
		{
			yield return new WaitForSeconds(0.3f);
			if(ob2 != null)
			{
				int ChC = ob2.transform.childCount - 1;
				iComb = 5;
				for (int i = 1; i < ChC; i++) 
				{
					yield return new WaitForSeconds(0.03f);
					if(ob2 != null)
					{
						ob2.transform.GetChild(i).gameObject.SetActive(true);
						if(i > iComb + 10 || i == (ob2.transform.childCount - 2))
						{
							iComb = i;
							StaticBatchingUtility.Combine (ob2);
						}

					}
					else
					{
						Destroyed = true;
						break;
					}
				}
			}
			endCombine = true;
			contin = true;
		}
}
