using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the menu, the shooting scenes and the extras.
/// </summary>
public class MainController : MonoBehaviour
{
    public static void SwitchScene(string sceneName)
    {
        // A scene left from the pause menu must not start frozen.
        Time.timeScale = 1;
        SceneManager.LoadScene(sceneName);
    }

    public static void SwitchScene2(string sceneName)
    {
        SwitchScene(sceneName);
    }
}
