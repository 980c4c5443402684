/*
 * Holds the game's shared state in static fields that other scripts read and change. Awake loads
 * that state from PlayerPrefs, using a default for each missing key, and applies the graphics
 * setting to four materials and the quality level. TotalScore is written again on quit, and the
 * sound and frame-rate toggles save their own keys.
 */
using UnityEngine;

public class AllValues : MonoBehaviour
{
    public static int TotalScore, CurrentScore;
    public static float Health;
    public static int SpeedValue;
	public static int DinoSizeValue;
	public static int Attack1Value;
	public static int Attack2Value;
	public static int MaxSpeedValue;
    public static bool GoToUpgrade = false; 
    public static int LangNumber, Graphic, SoundEn, Vblank;
	public static bool isPter;
    public static int isReatedStore;
	/// <summary>
	/// Lookup table of i*i*0.3 + 1, truncated to int, for i = 0..33, filled in Awake. GetRatio
	/// computes the same formula for any i.
	/// </summary>
	public static int[] TotalRatio = new int[34];
	
    public Material ObjectsMap1, ObjectsMap2, ObjectsMap3, CarsMap1;
    public Shader HighObj, LowObj;

    public Color[] MainColors;
    public Texture Ramp;
    /// <summary>
    /// Example: i = 3 gives 9*0.3 + 1 = 3.7, truncated to 3; i = 0 gives 1.
    /// </summary>
    public static int GetRatio(int i)
    {
        return (int)((float)i * i * 0.3f + 1);
    }

    /// <summary>
    /// Values under 10000 are printed whole. Larger ones are shown as whole thousands using integer
    /// division, so 12345 becomes "12K". Negative values always take the first branch.
    /// </summary>
    public static string ValueToStr(int _value)
    {
        string _s = "";
        if (_value < 10000)
        {
            _s = _value.ToString();
        }
        else
            {
                _s = (_value/1000).ToString() + "K";
            }
		return _s;
	}


	void Awake ()
    {
        for (int i = 0; i < TotalRatio.Length; i++)
        {
			TotalRatio[i] = (int)((float)i*i*0.3f + 1);
		}
		
        CurrentScore = 0;


        // Each stored setting falls back to a default when its key is absent, for example after
        // ResetSave deletes every key.
        if (PlayerPrefs.HasKey("ReatedStore"))
        {
            isReatedStore = PlayerPrefs.GetInt("ReatedStore");
        }
        else
        {
            isReatedStore = 0;
        }

        // Written once, on the first run with no stored key; later runs keep the first value.
        if (!PlayerPrefs.HasKey("dateRateUs"))
        {
            PlayerPrefs.SetString("dateRateUs", System.DateTime.Now.AddMilliseconds(5d).ToString());
        }
        

		if (PlayerPrefs.HasKey("LangNumber"))
        {
            LangNumber = PlayerPrefs.GetInt("LangNumber");
        }
        else
        {
            LangNumber = 0;
        }
        if (PlayerPrefs.HasKey("DinoSizeValue"))
        {
            DinoSizeValue = PlayerPrefs.GetInt("DinoSizeValue");
        }
        else
        {
            DinoSizeValue = 5;
        }
        if (PlayerPrefs.HasKey("MaxSpeedValue"))
        {
            MaxSpeedValue = PlayerPrefs.GetInt("MaxSpeedValue");
        }
        else
        {
            MaxSpeedValue = 2;
        }
        if (PlayerPrefs.HasKey("TotalScore"))
        {
            TotalScore = PlayerPrefs.GetInt("TotalScore");
        }
        else
        {
            TotalScore = 0;
        }
        if (PlayerPrefs.HasKey("SpeedValue"))
        {
            SpeedValue = PlayerPrefs.GetInt("SpeedValue");
        }
        else
        {
            SpeedValue = 9;
        }
        if (PlayerPrefs.HasKey("Attack1Value"))
        {
            Attack1Value = PlayerPrefs.GetInt("Attack1Value");
        }
        else
        {
            Attack1Value = 3;
        }
        if (PlayerPrefs.HasKey("Attack2Value"))
        {
            Attack2Value = PlayerPrefs.GetInt("Attack2Value");
        }
        else
        {
            Attack2Value = 4;
        }
        if (PlayerPrefs.HasKey("Health"))
        {
            Health = PlayerPrefs.GetFloat("Health");
        }
        else
        {
            Health = 100;
        }
        if (PlayerPrefs.HasKey("Graphic"))
        {
            Graphic = PlayerPrefs.GetInt("Graphic");
        }
        else
        {
            Graphic = 1;
        }
        if (PlayerPrefs.HasKey("SoundEn"))
        {
            SoundEn = PlayerPrefs.GetInt("SoundEn");
        }
        else
        {
            SoundEn = 1;
        }
        if (PlayerPrefs.HasKey("Vblank"))
        {
            Vblank = PlayerPrefs.GetInt("Vblank");
        }
        else
        {
            Vblank = 0;
        }

        // Graphic 1 selects the high shader and quality level 1. Any other value destroys the
        // object named HighGraphicOb, if present, and uses the low shader with quality level 0.
        if (Graphic == 1)
        {
            ObjectsMap1.shader = HighObj;
            ObjectsMap2.shader = HighObj;
            ObjectsMap3.shader = HighObj;
            CarsMap1.shader = HighObj;
            QualitySettings.SetQualityLevel(1);
        }
        else
        {
            if (GameObject.Find("HighGraphicOb") != null)
            {
                Destroy(GameObject.Find("HighGraphicOb").gameObject);
            }
            ObjectsMap1.shader = LowObj;
            ObjectsMap2.shader = LowObj;
            ObjectsMap3.shader = LowObj;
            CarsMap1.shader = LowObj;
            QualitySettings.SetQualityLevel(0);
        }
    }

    /// <summary>
    /// Flips Vblank and keeps the toggle, the stored key and the target frame rate in step: 1 caps
    /// the game at 30 fps, 0 sets 65.
    /// </summary>
    public void SwitchVblank(Transform btnTr)
    {
        if (Vblank == 1)
        {
            Application.targetFrameRate = 65;
            btnTr.GetComponent<UnityEngine.UI.Toggle>().isOn = false;
            PlayerPrefs.SetInt("Vblank", 0);
            Vblank = 0;
            
        }
        else
        {
            Application.targetFrameRate = 30;
            btnTr.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            PlayerPrefs.SetInt("Vblank", 1);
            Vblank = 1;
        }
    }
    /// <summary>
    /// Same pattern for sound: 1 means full AudioListener volume, 0 mutes it.
    /// </summary>
    public void SwitchSound(Transform btnTr)
    {
        if (SoundEn == 1)
        {
            AudioListener.volume = 0;

            btnTr.GetComponent<UnityEngine.UI.Toggle>().isOn = false;
            PlayerPrefs.SetInt("SoundEn", 0);
            SoundEn = 0;
        }
        else
        {
            AudioListener.volume = 1;

            btnTr.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            PlayerPrefs.SetInt("SoundEn", 1);
            SoundEn = 1;
        }
    }
    
    /// <summary>
    /// Wipes every saved key, including coins, upgrades and the chosen colour, then loads the Menu
    /// scene.
    /// </summary>
    public void ResetSave()
    {
        PlayerPrefs.DeleteAll();

        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
    }


    /// <summary>
    /// Only TotalScore is written here; the shop saves each upgrade when it is bought.
    /// </summary>
    private void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("TotalScore", TotalScore);
    }

}
