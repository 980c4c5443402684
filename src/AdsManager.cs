/*
 * Drives the watch-ad button in the customize menu. The button is shown once a rewarded video is
 * loaded, and a completed view adds level-scaled coins to AllValues.TotalScore. It then refreshes
 * the shop so the new total is displayed and saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsManager : MonoBehaviour
{
    GameObject WatchAdsBtn;
    Text CoinsFromAd;
    [HideInInspector]
    public bool IsCustomizeMenu;
    CustomizeBtns _customizeBtns;
    // Start is called before the first frame update
    void Start()
    {
        _customizeBtns = FindObjectOfType<CustomizeBtns>();
        WatchAdsBtn = transform.Find("WatchAd").gameObject;
        CoinsFromAd = WatchAdsBtn.transform.Find("Text").gameObject.GetComponent<Text>();
        WatchAdsBtn.GetComponent<Button>().onClick.AddListener(GetAdsCoins);
    }
    public void GetAdsCoins()
    {
        AdNetworksManager.instance.ShowRewardedVideo
        (      
            delegate (bool b)
            {
                if (b)
                {
                    AddCoins();
                }
            }
        );
    }


    public void AddCoins()
    {
        // The reward is (int)(GetRatio(level)^1.9) * 18, the same figure shown on the button.
        // Level 5 gives GetRatio 8, and 8^1.9 ≈ 51.98 → 51, so the reward is 918 coins.
        AllValues.TotalScore += ((int)(Mathf.Pow(AllValues.GetRatio(MainMenu.LastUnlockedLvl), 1.9f))) * 18;
        _customizeBtns.RefreshPref();
    }

    void Update()
    {
        // Once shown, the button stays visible while IsCustomizeMenu is true; it is hidden only
        // when that flag is false.
        if (IsCustomizeMenu)
        {
            if(AdNetworksManager.instance.RewardedVideoLoaded())
            {
                CoinsFromAd.text = "+" + AllValues.ValueToStr(((int)(Mathf.Pow(AllValues.GetRatio(MainMenu.LastUnlockedLvl), 1.9f))) * 18);
                WatchAdsBtn.SetActive(true);
            }
        }
        else
        {
            WatchAdsBtn.SetActive(false);
        }

    }
}
