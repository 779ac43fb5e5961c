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
        DpadDown,

        /// <summary>
        /// Other names for the buttons above: the game's driving controls call the shoulder
        /// buttons triggers and give the X and Y face buttons to the booster and the horn.
        /// </summary>
        DPadLeft = DpadLeft,
        DPadRight = DpadRight,
        DPadUp = DpadUp,
        DPadDown = DpadDown,
        ButtonStart = Start,
        LeftTrigger = L1,
        RightTrigger = R1,
        Booster = X,
        Beep = Y
    }
}
