/*
 * Serializable record of an opponent's accuracy, name, shot counts and score.
 */
using UnityEngine;

[System.Serializable]
public class Opponent
{
    public float accuracy;
    public string name;
    public int shotsToFire = 2;
    int shotsFired = 0;
    public int currentScore = 0;
}
