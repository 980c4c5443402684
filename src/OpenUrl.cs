/*
 * Opens the serialized URI with Application.OpenURL when OpenUri runs.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour
{
    [SerializeField] private string URI = string.Empty;

    public void OpenUri()
    {
        Application.OpenURL(URI);
    }
}
