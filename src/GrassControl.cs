using UnityEngine;

/// <summary>
/// Empty behaviour with only lifecycle stubs.
/// </summary>
public class GrassControl : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
