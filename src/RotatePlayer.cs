/*
 * Turns the player from touch drags: yaw rotates this transform, and pitch rotates the camera
 * locally. Each frame the touch phase sets a slide vector, which Rotate scales by sensitivity and
 * screen density and adds to running angles. Both transforms then ease a tenth of the way toward
 * those angles.
 */
using UnityEngine;

public class RotatePlayer : MonoBehaviour
{
    public float Sensitivity = 1.5f;
    float sensitivityX = 2000;
    float sensitivityY = 900;

    float RotateCoef = 1f;
    float InputX;
    float InputY;
    float rotationY;
    float rotationX;
    public Transform PlayerCam;

    Vector3 originalRot;
    float originalRotation;
    public Vector2 Window2InputSlide;
    public float DPI;

    public GameManager gameManager;

    private void OnEnable()
    {
    }


    private void OnDisable()
    {
    }
    void Start()
    {
        originalRot = transform.rotation.eulerAngles;
        originalRotation = originalRot.y;

        // Screen.dpi is 0 when the density is unknown, so 1.6 stands in; a 320 dpi screen gives
        // 3.2.
        DPI = Screen.dpi / 100;
        if(DPI == 0)
        {
            DPI = 1.6f;
        }

    }

    void Update()
    {
        // With several touches, the last one processed decides the slide; with none, the previous
        // slide is kept.
        foreach (Touch t in Input.touches)
        {
            if (t.phase == TouchPhase.Stationary)
            {
                Window2InputSlide = Vector2.zero;
            }
            else if (t.phase == TouchPhase.Moved)
            {
                Window2InputSlide = t.deltaPosition * Time.smoothDeltaTime;
            }
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {

                Window2InputSlide = Vector2.zero;
            }

        }


        Rotate();
    }

    void Rotate()
    {
        // Example: a slide x of 2 with Sensitivity 1.5 and DPI 1.6 gives 2 * 30 / 1.6 = 37.5
        // degrees.
        InputX = Window2InputSlide.x * (sensitivityX * Sensitivity * 0.01f) / DPI;
        InputY = Window2InputSlide.y * (sensitivityY * Sensitivity * 0.01f) / DPI;

        rotationX += InputX * RotateCoef;
        rotationY += InputY * RotateCoef;

        // A Slerp factor of 0.1 per frame closes a tenth of the remaining gap, smoothing the turn.
        transform.rotation = Quaternion.Slerp(transform.rotation,
          Quaternion.Euler(0.0f,
         (originalRotation + rotationX),
           0.0f),
           0.1f);
        // Pitch is applied to the camera alone while yaw turns the body.
        PlayerCam.localRotation = Quaternion.Slerp(PlayerCam.localRotation,
                                                  Quaternion.Euler(-rotationY,
                                                  0.0f,
                                                  0.0f),
                                                  0.1f);
    }
    public void CallFire()
    {
    }

    public void EndFire()
    {
    }

    /// <summary>
    /// Puts both transforms back to the starting Euler angles, the camera in world space.
    /// </summary>
    void ResetRotation()
    {
        transform.eulerAngles = originalRot;
        PlayerCam.transform.eulerAngles = originalRot;
    }
}
