// Replacement for the on-screen LeftJoystick, written from its caller (Player): reads the engine
// stand-in's pointer, which the host sets.
using UnityEngine;

public class LeftJoystick : MonoBehaviour
{
    public bool joystickStaysInFixedPosition = true;

    /// <summary>While the pointer is held, from where the press began (or the stick's fixed centre) to the pointer, at most length 1.</summary>
    public Vector3 GetInputDirection()
    {
        if (!Input.GetMouseButton(0)) return Vector3.zero;
        Vector3 origin = joystickStaysInFixedPosition ? transform.position : Input.pressPosition;
        Vector3 delta = Input.mousePosition - origin;
        return Vector3.ClampMagnitude(new Vector3(delta.x, delta.y, 0), 1);
    }
}
