/*
 * Names the face buttons, the d-pad, each stick's press and four directions, both triggers, both
 * bumpers, and Start and Select. The 24 members keep their default values, 0 to 23, in this order.
 */
namespace MinoLor
{
    /// <summary>
    /// A game controller's buttons and stick directions.
    /// </summary>
    public enum ControllerKeyCode
    {
        A,
        B,
        X,
        Y,
        DpadLeft,
        DpadRight,
        DpadUp,
        DpadDown,
        LeftStickButton,
        LeftStickLeft,
        LeftStickRight,
        LeftStickUp,
        LeftStickDown,
        RightStickButton,
        RightStickLeft,
        RightStickRight,
        RightStickUp,
        RightStickDown,
        LeftTrigger,
        RightTrigger,
        LeftBumper,
        RightBumper,
        Start,
        Select
    }
}
