/*
 * Saves the first-seen screen size to PlayerPrefs, then scales the full-screen resolution down
 * when the display DPI exceeds SetDPI.
 */
using UnityEngine;

public class AdaptiveResolution : MonoBehaviour
{
    [SerializeField]
    private float SetDPI = 290f;

    private void Awake()
    {
        if (!PlayerPrefs.HasKey("ScreenWidth"))
        {
            PlayerPrefs.SetInt("ScreenWidth", Screen.currentResolution.width);
        }

        if (!PlayerPrefs.HasKey("ScreenHeight"))
        {
            PlayerPrefs.SetInt("ScreenHeight", Screen.currentResolution.height);
        }

        float dpi = Screen.dpi;
        if (dpi > SetDPI)
        {
            // E.g. 580 DPI and SetDPI 290 give d = 0.5, so 2160x1080 becomes 1080x540.
            float d = SetDPI / dpi;
            Screen.SetResolution((int)Mathf.Round(Screen.currentResolution.width * d),
            (int)Mathf.Round(Screen.currentResolution.height * d), true);
        }
    }
}
