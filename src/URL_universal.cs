using UnityEngine;

public class URL_universal : MonoBehaviour
{
    [SerializeField] private string URI_Android = string.Empty;
    [SerializeField] private string URI_iOS = string.Empty;

    /// <summary>
    /// Opens URI_iOS on iOS devices and URI_Android elsewhere.
    /// </summary>
    public void OpenUri()
    {
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? URI_iOS : URI_Android);
    }
}
