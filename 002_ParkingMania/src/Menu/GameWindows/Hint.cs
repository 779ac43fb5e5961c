using Ixrivan.Engine;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Gui.Hints
{
    /// <summary>
    /// One message for HintsWindow: the text to show, an optional atlas picture drawn left of it,
    /// and how long it stays on screen before it fades.
    /// </summary>
    public class Hint
    {
        private const int OBJECTIVE_COOLDOWN_MS = 5000;
        private const int DEFAULT_COOLDOWN_MS = 3000;

        /// <summary>
        /// Already translated and formatted; the label translates it again, which leaves a text
        /// that is not a key unchanged.
        /// </summary>
        public string HintInfo { get; private set; }

        /// <summary>
        /// Null when the hint has no icon.
        /// </summary>
        public string PictureName { get; private set; }

        public int CooldownMS { get; private set; }

        private Hint(string hintInfo, string pictureName, int cooldownMS)
        {
            HintInfo = hintInfo;
            PictureName = pictureName;
            CooldownMS = cooldownMS;
        }

        /// <summary>
        /// The index is zero-based, as LevelModel.NewObjective passes it; the hint shows the text of
        /// that objective from the current level content, as the pause menu lists it.
        /// </summary>
        public static Hint CreateNewObjectiveHint(int objectiveIndex)
        {
            var objectives = DataService.Instance.LevelContent.Objectives;
            string text = objectiveIndex < objectives.Count
                ? GE.LocalizationService.GetTranslation(objectives[objectiveIndex].Text)
                : "";

            return new Hint(text, null, OBJECTIVE_COOLDOWN_MS);
        }

        /// <summary>
        /// The index is zero-based, as LevelModel.ObjectiveComplete passes it; the text is the
        /// same for every objective.
        /// </summary>
        public static Hint CreateObjectiveCompleteHint(int objectiveIndex)
        {
            return new Hint(GE.LocalizationService.GetTranslation("Objective complete!"), null, DEFAULT_COOLDOWN_MS);
        }

        public static Hint CreateAchievementHint(string achievementTitle)
        {
            return new Hint(
                string.Format(GE.LocalizationService.GetTranslation("Achievement unlocked: {0}"),
                    GE.LocalizationService.GetTranslation(achievementTitle)),
                null,
                DEFAULT_COOLDOWN_MS);
        }

        /// <summary>
        /// Shows the daily task with its current progress, and the picture of its reward when the
        /// task has one.
        /// </summary>
        public static Hint CreateProgressHint(DailyTask task)
        {
            string text = GE.LocalizationService.GetTranslation(task.Description);
            if (!string.IsNullOrEmpty(task.ProgressString))
            {
                text += " " + task.ProgressString;
            }

            return new Hint(
                text,
                task.Reward != null ? task.Reward.PictureName : null,
                DEFAULT_COOLDOWN_MS);
        }
    }
}
