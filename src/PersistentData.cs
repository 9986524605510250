using UnityEngine;

/// <summary>
/// Carries the player's choice from the menu into the shooting scenes; kept across scene loads.
/// </summary>
public class PersistentData : MonoBehaviour
{
    public enum ControlType
    {
        Classic
    }

    public static PersistentData instance;

    public string gameType;
    public string difficultyLevel;
    public ControlType controlType;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
