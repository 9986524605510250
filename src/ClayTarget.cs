/*
 * Serializable launch settings holding angle and spin-force ranges plus a single throw force
 * value.
 */
using UnityEngine;

[System.Serializable]
public class ClayTarget
{
    public float maxXAngle;
    public float minXAngle;
    public float maxYAngle;
    public float minYAngle;
    public float maxSpinForce;
    public float minSpinForce;
    public float throwForce;
   
}
