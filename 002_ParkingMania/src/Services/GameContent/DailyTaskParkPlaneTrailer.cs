/*
 * A playing task that asks for one plane trailer to be parked. Progress is counted by
 * `DailyTasksVisitorCarParked`.
 */
using Newtonsoft.Json.Linq;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.GameContent
{
    public class DailyTaskParkPlaneTrailer : DailyTaskPlaying
    {
        /// <summary>
        /// The second base argument is fixed at 2, and one park completes the task.
        /// </summary>
        public DailyTaskParkPlaneTrailer() : base(DailyTaskType.ParkPlaneTrailer, 2)
        {
            NumToComplete = 1;
        }

        public override void Accept(IDailyTaskVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string Description { get { return "Park a plane trailer"; } }

        public override JObject GetData()
        {
            return base.GetData();
        }

        public override void SetData(JObject data)
        {
            base.SetData(data);
        }
    }
}
