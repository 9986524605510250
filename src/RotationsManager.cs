using MSP_Input;
using UnityEngine;

/// <summary>
/// Turns the view back to the heading the match began with, for a retry.
/// </summary>
public class RotationsManager : MonoBehaviour
{
    public static RotationsManager instance;

    float startHeading;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        startHeading = GyroAccel.GetHeadingOffset();
    }

    public void ChangetRotClay()
    {
        GyroAccel.SetHeadingOffset(startHeading);
    }

    public void ChangetRotSkeet()
    {
        GyroAccel.SetHeadingOffset(startHeading);
    }
}
