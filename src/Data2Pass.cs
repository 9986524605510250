/*
 * Holds a scene name and a spread range set in the inspector.
 */
using UnityEngine;

public class Data2Pass : MonoBehaviour
{
    public string sceneName;
    public int maxSpread;
    public int minSpread;
}
