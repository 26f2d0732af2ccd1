// Replacement for the on-screen LeftJoystick, written from its caller (Player): reads the engine
// stand-in's pointer, which the host holds at an offset from where the press began.
using UnityEngine;

public class LeftJoystick : MonoBehaviour
{
    public bool joystickStaysInFixedPosition = true;

    /// <summary>While the pointer is held, from where the press began to the pointer, at most length 1.</summary>
    public Vector3 GetInputDirection()
    {
        if (!Input.GetMouseButton(0)) return Vector3.zero;
        Vector3 offset = Input.mousePosition;
        return Vector3.ClampMagnitude(new Vector3(offset.x, offset.y, 0), 1);
    }
}
