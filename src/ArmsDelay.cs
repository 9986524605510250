/*
 * Each frame, eases the object's local height toward its start height plus a clamped, pitch-driven
 * offset.
 */
using UnityEngine;

public class ArmsDelay : MonoBehaviour
{

    Vector3 def;

    public float amount = 0.02f;
    public float maxAmount = 0.03f;
    public float smooth = 2f;

    void Start()
    {
        def = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        // Pitch 0 gives -0.2, clamped to -0.03; only pitches from -11.5 to -8.5 stay unclamped.
        float moveY = (-MSP_Input.GyroAccel.GetPitch() - 10f) * amount;
        moveY = Mathf.Clamp(moveY, -maxAmount, maxAmount);

        Vector3 final = new Vector3(def.x, def.y + moveY, def.z);
        transform.localPosition = Vector3.Lerp(transform.localPosition, final, Time.deltaTime * smooth);
    }
}
