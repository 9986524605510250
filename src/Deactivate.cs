using UnityEngine;

/// <summary>
/// All the methods in this class are empty.
/// </summary>
public class Deactivate : MonoBehaviour
{
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
