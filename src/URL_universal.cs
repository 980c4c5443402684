using UnityEngine;

public class URL_universal : MonoBehaviour
{
    [SerializeField] private string URI_Android = string.Empty;
    [SerializeField] private string URI_iOS = string.Empty;

    /// <summary>
    /// Always opens URI_Android, whatever the platform.
    /// </summary>
    public void OpenUri()
    {
        Application.OpenURL(URI_Android);
    }
}
