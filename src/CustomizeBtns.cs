/*
 * Runs the upgrade shop and the skin-colour picker. RefreshPref copies the stats from AllValues
 * into local fields. Refresh derives every price from those fields and from a multiplier, Ratio,
 * looked up from the dino size; it then sets button states, price labels and sliders and saves
 * TotalScore. Each upgrade method checks the price, raises one stat, mirrors it into AllValues and
 * PlayerPrefs, deducts the coins and calls Refresh, so the prices follow the new level.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeBtns : MonoBehaviour
{

    public int[] CostsInt;
    public Text[] CostsL;
    public Slider[] Sliders;
    public Text ScoreL;
    public int TotalScore;

    public float Health;
    public int SpeedValue;
	public int DinoSizeValue;
	public int Attack1Value;
	public int Attack2Value;
	public int MaxSpeedValue;

	Transform DinoMenu;

    [SerializeField]
    int[] NeedLvls;
    [SerializeField]
    Transform[] LockedColors;
    public Material DinoMaterial;

    AudioSource audioS;
    ParticleSystem MoneyPS;
    public int CountUpgades;
	/// <summary>
	/// Set in Refresh from the size; the upgrade methods add multiples of its last value.
	/// </summary>
	static int Ratio;
	void Start()
	{
        // Entries 8 to 15 of NeedLvls are the level requirements of the colours that ChangeColor
        // draws with the ramp texture. The matching overlay in LockedColors is removed once
        // LastUnlockedLvl exceeds that requirement.
        for (int i = 0; i < 8; i++)
        {
            if (NeedLvls[i + 8] < MainMenu.LastUnlockedLvl)
            {
                Destroy(LockedColors[i].gameObject);
            }
        }
        audioS = transform.GetComponent <AudioSource>();
        // The scroll background is scaled by the screen's aspect ratio. A 16:9 screen gives 1.778,
        // then 0.778²/1.528 + 0.9 ≈ 1.30.
        float bgScale = ((float)Screen.width / Screen.height);
        bgScale = ((bgScale - 1) * (bgScale - 1)) / (bgScale - 0.25f) + 0.9f;

        Transform Scroolbg = transform.Find("SkilsList").transform.Find("ScrolBG").transform;
        Scroolbg.transform.localScale = new Vector2(bgScale, bgScale);
		DinoMenu = GameObject.Find("DinoMenu").transform;
        MoneyPS = GameObject.Find("MoneyPS").GetComponent<ParticleSystem>();
        RefreshPref();
	}

    public void RefreshPref()
    {
        if (PlayerPrefs.HasKey("DinoColor"))
        {
            ChangeColor(PlayerPrefs.GetInt("DinoColor"));
        }
        else
        {
            ChangeColor(0);
        }

        Attack1Value = AllValues.Attack1Value;
        Attack2Value = AllValues.Attack2Value;
        Health = AllValues.Health;
        DinoSizeValue = AllValues.DinoSizeValue;
        MaxSpeedValue = AllValues.MaxSpeedValue;
        SpeedValue = AllValues.SpeedValue;
        TotalScore = AllValues.TotalScore;
        Refresh();
    }
    
	void Refresh()
	{
        CountUpgades = 0;
        // The index is (size - 2) * 4 - 1. Size 5 gives 11, so Ratio = (int)(121*0.3 + 1) = 37.
        // The index stays within the 34-entry table for sizes 3 to 10.
        Ratio = AllValues.TotalRatio[((DinoSizeValue) - 2) * 4 - 1];

        ScoreL.text = AllValues.ValueToStr(TotalScore);

		// With Ratio 37 and Attack1Value 3, integer maths gives 37*3/2 + 20 = 55 + 20 = 75.
		CostsInt[0] = (Ratio) * Attack1Value/2 + 20;
		CostsInt[1] = (Ratio) * Attack2Value/2 + 20;
        CostsInt[2] = (int)((Ratio)* Mathf.Pow(SpeedValue, 2.16f) - 3000);
        CostsInt[3] = (int)((Ratio)*Mathf.Pow(Health/60f, 1.14f) + 50);
        CostsInt[4] = (Ratio)*MaxSpeedValue*MaxSpeedValue*8;
		
		// The size price also acts as a ceiling: any other stat whose price goes above it counts
		// as maxed.
		CostsInt[5] = (int)((Ratio)* Mathf.Pow(DinoSizeValue, 3.2f));

		int maxedCount = 0;

        for (int j = 0; j < Sliders.Length; j++)
        {
            // A stat button is disabled when its price is unaffordable or the stat is maxed.
            // CountUpgades counts how many of the first five stats can be bought, and the size
            // button is settled after this loop. maxedCount counts the maxed stats; index 5 never
            // counts, because its cost equals itself.
            if (CostsInt[j] > TotalScore || CostsInt[j] > CostsInt[5])
            {
                Sliders[j].transform.parent.GetComponent<Button>().interactable = false;
            }
            else if(j < 5)
            {
                Sliders[j].transform.parent.GetComponent<Button>().interactable = true;
                CountUpgades++;
            }



            if (CostsInt[j] > CostsInt[5])
            {
                maxedCount++;
            }
        }
		
		for (int j = 0; j < 6; j++) 
		{
			if (CostsInt[j] > CostsInt[5])
			{ 
				CostsL[j].text = "MAX";
			}
			else
			{
				CostsL[j].text = AllValues.ValueToStr(CostsInt[j]);
			}
		}
	
		Sliders[0].value = Attack1Value;
		Sliders[1].value = Attack2Value;
		Sliders[2].value = SpeedValue;
        Sliders[3].value = Health;
        Sliders[4].value = MaxSpeedValue;
		Sliders[5].value = DinoSizeValue;


    // Size can be bought only when all five other stats are maxed, it is affordable and the size
    // is below 10. Otherwise its label reads MAX unless all five are maxed.
    if(DinoSizeValue < 10 && CostsInt[5] <= TotalScore && maxedCount == 5)
    {
      Sliders[5].transform.parent.GetComponent<Button>().interactable = true;
    }
    else
    {
      Sliders[5].transform.parent.GetComponent<Button>().interactable = false;
      if(maxedCount < 5)
      {
        CostsL[5].text = "MAX";
      }
    }    

      if(DinoSizeValue > 9) 
      {
        CostsL[5].text = "MAX";
      }    


      // Every Refresh pushes the local coin total to AllValues and PlayerPrefs, so each purchase
      // is saved at once.
      AllValues.TotalScore = TotalScore;
      PlayerPrefs.SetInt("TotalScore", TotalScore);
    }
    public void ChangeColor(int ColN)
    {
        // A colour is applied and saved only when its requirement is below LastUnlockedLvl; other
        // requests are ignored. Colours 0 to 7 clear the _Ramp texture, and 8 and up use the ramp
        // from AllValues.
        if (NeedLvls[ColN] < MainMenu.LastUnlockedLvl)
        {
            if (ColN < 8)
            {
                DinoMaterial.SetTexture("_Ramp", null);
            }
            else
            {
                DinoMaterial.SetTexture("_Ramp", FindObjectOfType<AllValues>().Ramp);
            }

            PlayerPrefs.SetInt("DinoColor", ColN);
            DinoMaterial.SetColor("_Color", FindObjectOfType<AllValues>().MainColors[ColN]);
        }
    }

    public void Attack1Upgrade()
    {
		if (TotalScore >= CostsInt[0])
        {
            audioS.Play();
            // The attack values rise by the current Ratio and health by Ratio * 12, while both
            // speed values rise by 1.
            Attack1Value += Ratio;
			AllValues.Attack1Value = Attack1Value;
            TotalScore -= CostsInt[0];
            PlayerPrefs.SetInt("Attack1Value", Attack1Value);
            MoneyPS.Emit(Random.Range(10, 16));
            Refresh();
		}
	}

    public void Attack2Upgrade()
    {
		if (TotalScore >= CostsInt[1])
        {
            audioS.Play();
            Attack2Value += Ratio;
			AllValues.Attack2Value = Attack2Value;
			
            TotalScore -= CostsInt[1];
            PlayerPrefs.SetInt("Attack2Value", Attack2Value);
            MoneyPS.Emit(Random.Range(10, 16));
            Refresh();
		}
	}

    public void SpeedUpgrade()
    {
		if (TotalScore >= CostsInt[2])
        {
            audioS.Play();
            SpeedValue += 1;
			AllValues.SpeedValue = SpeedValue;
            TotalScore -= CostsInt[2];
            PlayerPrefs.SetInt("SpeedValue", SpeedValue);
            MoneyPS.Emit(Random.Range(10, 16));
            Refresh();
		}
	}

    public void RegenEnSpeedUpgrade()
    {
		if (TotalScore >= CostsInt[3])
        {
            audioS.Play();
            Health += (Ratio) * 12;
			AllValues.Health = Health;
            TotalScore -= CostsInt[3];
            PlayerPrefs.SetFloat("Health", Health);
            MoneyPS.Emit(Random.Range(10, 16));
            Refresh();
		}
	}

    public void SpeedUpUpgrade()
    {
		if (TotalScore >= CostsInt[4])
        {
            audioS.Play();
            MaxSpeedValue += 1;
			AllValues.MaxSpeedValue = MaxSpeedValue;	
            TotalScore -= CostsInt[4];
            PlayerPrefs.SetInt("MaxSpeedValue", MaxSpeedValue);
            MoneyPS.Emit(Random.Range(10, 16));
            Refresh();
		}
	}

    public void DinoSizeUpgrade()
    {
		if (TotalScore >= CostsInt[5]  && DinoSizeValue < 10)
        {
            audioS.Play();
			
            DinoSizeValue += 1;
			AllValues.DinoSizeValue = DinoSizeValue;
			
			// The menu model gets the new size, and its AnimTime is reset to 0.
			DinoMenu.GetComponent<MenuDino>().Dsize = DinoSizeValue;
			DinoMenu.GetComponent<MenuDino>().AnimTime = 0;
            TotalScore -= CostsInt[5];
            PlayerPrefs.SetInt("DinoSizeValue", DinoSizeValue);
            MoneyPS.Emit(Random.Range(10, 16));
            Refresh();
		}
	}
}
