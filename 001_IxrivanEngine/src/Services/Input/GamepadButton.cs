namespace Ixrivan.Engine.Services.Input
{
    /// <summary>
    /// Buttons on a gamepad. None means no button.
    /// </summary>
    public enum GamepadButton
    {
        None,

        A,
        B,
        X,
        Y,

        L1,
        R1,

        Select,
        Start,

        DpadLeft,
        DpadRight,
        DpadUp,
        DpadDown
    }
}
