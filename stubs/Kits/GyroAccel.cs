// Stand-in for the MSP_Input gyro kit: turns the phone's attitude (Input.gyro) into a heading and
// a pitch, with the heading offset, pitch limits and amplifiers the game sets, and turns its own
// transform to them while enabled. Enabling it recalibrates: the phone's heading becomes straight
// ahead and the offset goes back to zero.
using UnityEngine;

namespace MSP_Input
{
    public class GyroAccel : MonoBehaviour
    {
        static float heading;
        static float pitch;
        static float calibration;
        static float headingOffset;
        static float pitchMinimum = 90;
        static float pitchMaximum = 90;
        static float pitchAmplifier = 1;
        static float headingAmplifier = 1;

        void OnEnable()
        {
            calibration = Signed(Input.gyro.attitude.eulerAngles.y);
            headingOffset = 0;
        }

        void Update()
        {
            var attitude = Input.gyro.attitude.eulerAngles;
            heading = Signed(attitude.y - calibration) * headingAmplifier;
            pitch = Mathf.Clamp(-Signed(attitude.x) * pitchAmplifier, -pitchMinimum, pitchMaximum);
            transform.localRotation = Quaternion.Euler(-pitch, heading + headingOffset, 0);
        }

        static float Signed(float angle)
        {
            return Mathf.Repeat(angle + 180, 360) - 180;
        }

        // Degrees above the horizon.
        public static float GetPitch() { return pitch; }

        public static float GetHeadingOffset() { return headingOffset; }

        public static void SetHeadingOffset(float offset) { headingOffset = offset; }

        public static void SetPitchOffsetMinumumMaximum(float minimum, float maximum)
        {
            pitchMinimum = minimum;
            pitchMaximum = maximum;
        }

        public static void SetGyroPitchAmplifier(float amplifier) { pitchAmplifier = amplifier; }

        public static void SetGyroHeadingAmplifier(float amplifier) { headingAmplifier = amplifier; }
    }

    // Stand-in for the kit's on-screen button; only its type is used.
    public class VirtualButton : MonoBehaviour
    {
    }
}
