using System;
using Ixrivan.Engine;

#if XMN	
using TFS.Net.XmanFacebook;
#elif MEEIA
#elif SUPERSONIC
using Supersonic;
using ParkingMania;
#endif


using ParkingMania.Services.SaveGame;


namespace ParkingMania.Services.GameContent
{
    public class Achievement : ISaveable
    {
        #region Properties

        public string Id { get; set; }
        public int NumberToAchiev { get; set; }
        public AchievementType Type { get; set; }

        public string LeaderboardId { get; set; }

        public string ImageName { get; set; }

        public string Title { get; set; }

        public string HowTo { get; set; }
        public string Result { get; set; }
        public String Name { get; set; }
        public bool IsUnlocked { get; set; }
        #endregion

        #region Constructor
        public Achievement(string id, AchievementType type, int numberToAchiev, AchievementService serv)
        {
            this.Id = id;
            this.NumberToAchiev = numberToAchiev;
            this.Type = type;
            this.OnLoad(SaveGameLoaders.Default);

        }
        #endregion

        #region Logic

        public void OnLoad(SaveGame.ILoader loader)
        {
            bool isUnlocked;
            loader.LoadItem("achievement." + this.Id, out isUnlocked, false);
            this.IsUnlocked = isUnlocked;
        }

        public void OnSave(SaveGame.ISaver saverLocal, SaveGame.ISaver saverServer)
        {

            saverServer.SaveItem("achievement." + this.Id, this.IsUnlocked);

        }



        public bool CheckAchievement(int achievedNumber)
        {
            if (achievedNumber >= NumberToAchiev)
            {    
                IsUnlocked = true;
                return true;               
            }
            return false;
        }
        #endregion
    }
}
