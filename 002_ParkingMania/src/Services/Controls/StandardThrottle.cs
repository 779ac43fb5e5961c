namespace ParkingMania.Services.Controls
{
    using ParkingMania.Model;

	/// <summary>
	/// Touch throttle lever for the manual gearbox (ThrottleType.Standard): DragThrottle's lever,
	/// but the value stays set when the finger is lifted. It goes back to neutral on Reset
	/// (collisions, trailer changes) and when the player moves to another car.
	/// </summary>
	public class StandardThrottle : DragThrottle
    {
        public StandardThrottle()
		{
            Name = "StandardThrottle";
        }

        public void InitControl(LevelModel levelModel)
        {
            InitControl();

            // Another car starts in neutral.
            levelModel.CurrentPlayerCarChanged += vehicle => Reset();
        }

        protected override void _OnReleased()
        {
            // The lever stays where it was left: releasing only frees the touch.
        }
    }
}
