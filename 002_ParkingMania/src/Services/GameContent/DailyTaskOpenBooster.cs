/*
 * A daily task that is met by opening a booster ("sticker pack") of a given `BoosterType`.
 * `DailyTasksVisitorInMenu` marks it done, and the type is stored in the save data as its enum
 * name.
 */
using static Ixrivan.Engine.GE;
using Newtonsoft.Json.Linq;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.GameContent
{
    public class DailyTaskOpenBooster : DailyTask
    {
        public BoosterType BoosterType;

        public DailyTaskOpenBooster() : base(DailyTaskType.OpenBooster) {     
        }

        public DailyTaskOpenBooster(BoosterType type, int rewardNum) : base(DailyTaskType.OpenBooster, rewardNum)   
        {
            BoosterType = type;
        }

        public override void Accept(IDailyTaskVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string Description
        {
            // The count in the text is fixed at 1, whatever `BoosterType` is.
            get { return string.Format(LocalizationService.GetTranslation("Open {0} sticker pack"), 1); }
        }

        public override JObject GetData()
        {
            JObject data = base.GetData();
            data["boosterType"] = BoosterType.ToString();
            return data;
        }

        public override void SetData(JObject data)
        {
            base.SetData(data);
            // Reverses `GetData`: the enum name written as a string is turned back into a
            // `BoosterType`.
            BoosterType = DataService.GetEnumItem<BoosterType>((string)data["boosterType"]);
        }
    }
}
