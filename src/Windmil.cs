using UnityEngine;

public class Windmil : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Turns 2.5 degrees per second about the local X axis.
        transform.Rotate(Vector3.right * 2.5f * Time.deltaTime);
    }
}
