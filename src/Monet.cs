using UnityEngine;

/// <summary>
/// A coin in pterodactyl levels. PterController sets angle every frame and every coin turns to it
/// about Y.
/// </summary>
public class Monet : MonoBehaviour
{
    public static float angle;

    private void Update()
    {
        transform.rotation = Quaternion.Euler(0f, angle, 0f);
    }
}
