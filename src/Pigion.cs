using UnityEngine;

public class Pigion : MonoBehaviour
{
    // Turns per second about the clay's own axis.
    public float spinForce;

    void Update()
    {
        transform.Rotate(Vector3.up * spinForce * 360f * Time.deltaTime);
    }
}
