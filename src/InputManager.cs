/*
 * Reduces the Horizontal and Vertical axes to one direction by taking whichever axis has the
 * larger magnitude and requiring it to pass AnalogSensitivity.
 */
using UnityEngine;

/// <summary>
/// Consolidates axis for input into a simple abstraction layter for the things we want to do.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static float AnalogSensitivity = 0.5f;

    public enum Axis
    {
        Up,
        Down,
        Left,
        Right,
        None
    }

    public static Axis GetMajorAxis()
    {
        // Primary axis
        float x = Input.GetAxis("Horizontal");
        float y = Input.GetAxis("Vertical");

        // Out axis
        Axis axis = Axis.None;

        // Ties go to the vertical axis; for example x = 0.6, y = -0.8 gives Down, while x = 0.6, y
        // = 0.3 gives Right.
        if (Mathf.Abs(x) > Mathf.Abs(y))
        {
            if (x > AnalogSensitivity)
            {
                axis = Axis.Right;
            }
            else if (x < -AnalogSensitivity)
            {
                axis = Axis.Left;
            }
            else
            {
                // If the larger axis stays within the threshold the result is None, and the
                // smaller axis is never checked.
                axis = Axis.None;
            }
        }
        else
        {
            if (y > AnalogSensitivity)
            {
                axis = Axis.Up;
            }
            else if (y < -AnalogSensitivity)
            {
                axis = Axis.Down;
            }
            else
            {
                axis = Axis.None;
            }
        }


        return axis;
    }
}
