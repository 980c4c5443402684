using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The level's HUD: holds the level state and star count, plays the HUD sounds and ends the level.
/// </summary>
public class Interface : MonoBehaviour
{
    // 0 while playing, 1 passed, 2 lost.
    public int State;
    public int StarsCount;

    [SerializeField] private AudioClip SHitBird;
    [SerializeField] private AudioClip SMonet;
    [SerializeField] private AudioClip SHitTree;

    private AudioSource audioS;

    private void Awake()
    {
        audioS = transform.GetComponent<AudioSource>();
    }

    /// <summary>
    /// A level with a star counts as passed whatever State says. A passed level unlocks the next
    /// one and keeps its best star count; a lost one opens Upgrade in the menu.
    /// </summary>
    public void FinishLvl()
    {
        // Scene "1" is index 0, as in DinoController and PterController.
        int LevelNum = int.Parse(SceneManager.GetActiveScene().name) - 1;

        if (State == 1 || StarsCount > 0)
        {
            // Read as MainMenu reads them; 0 means unlocked, and a save that has no arrays yet
            // starts with only the first level open and no stars.
            int[] LvlUnlocked = PlayerPrefsX.GetIntArray("LvlUnlocked");
            if (LvlUnlocked.Length == 0)
            {
                LvlUnlocked = new int[30];
                for (int i = 1; i < LvlUnlocked.Length; i++)
                {
                    LvlUnlocked[i] = 1;
                }
            }
            int[] LvlStars = PlayerPrefsX.GetIntArray("LvlStars");
            if (LvlStars.Length == 0)
            {
                LvlStars = new int[30];
            }

            // The last level has no next one to unlock.
            if (LevelNum + 1 < LvlUnlocked.Length)
            {
                LvlUnlocked[LevelNum + 1] = 0;
            }
            int stars = Mathf.Min(StarsCount, 3);
            if (LvlStars[LevelNum] < stars)
            {
                LvlStars[LevelNum] = stars;
            }

            PlayerPrefsX.SetIntArray("LvlUnlocked", LvlUnlocked);
            PlayerPrefsX.SetIntArray("LvlStars", LvlStars);
        }
        else
        {
            AllValues.GoToUpgrade = true;
        }

        PlayerPrefs.SetInt("TotalScore", AllValues.TotalScore);
        LeaderboardManager.instance.SubmitScore("arena", AllValues.CurrentScore);

        // The menu opens on the level list when this is set.
        MainMenu.fromPlay = true;
        SceneManager.LoadScene("Menu");
    }

    public void THitBird()
    {
        audioS.clip = SHitBird;
        audioS.Play();
    }

    public void TMonet()
    {
        audioS.clip = SMonet;
        audioS.Play();
    }

    public void THitTree()
    {
        audioS.clip = SHitTree;
        audioS.Play();
    }
}
