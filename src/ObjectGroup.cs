using UnityEngine;

/// <summary>
/// Empty behaviour with only a Start hook; it can serve as a marker component on grouped objects.
/// </summary>
public class ObjectGroup : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }
}
