using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Shows frames counted over roughly one second, written to the Text on this object.
/// </summary>
public class FPS : MonoBehaviour
{
    public Text FPST;
    /// <summary>
    /// Static, so the count and timer are shared by every FPS instance.
    /// </summary>
    private static int FpsI=0;
    private static float fpsTime;
    // Start is called before the first frame update
    void Start()
    {
        FPST = transform.GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        FpsI++;
        fpsTime += Time.deltaTime;
        if (fpsTime >= 1)
        {
            // Resetting to zero drops the overshoot past one second, so each reading spans
            // slightly more than a second.
            fpsTime = 0f;
            FPST.text = FpsI.ToString();
            FpsI = 0;
        }
    }
}
