/*
 * A debug window that changes game content state. It can unlock levels, add lives and tickets,
 * trigger daily tasks, rewrite finished-level records, and toggle car invulnerability. Buttons
 * form two columns, with the right one starting 5 units past the left column's last button. Three
 * buttons show live values, and _OnShown rewrites their text both when the window is shown and
 * after each of their clicks. _ChangeFinishedLevels replaces the stored level list and sets the
 * static IsLevelsChanged flag for other code to read.
 */
using System;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
    public class DebugGameContentMenuWindow : ClosableModalWindow, IDisposable
    {
		private readonly SlicedButton _freeLivesBtn;     
		private readonly SlicedButton _ticketsNumButton; 
        private readonly SlicedButton _godModeButton;
        
        /// <summary>
        /// Set to true after level data is rewritten. Nothing in this window resets it.
        /// </summary>
        public static bool IsLevelsChanged;

        public DebugGameContentMenuWindow() : base("debugGameContentWindow")
        {
            var posX = 0f;
            var posY = 0f;
			
            var backBtn = DebugMenuWindow.CreateDebugButton("backBtn", "BACK", new Vector2(posX, posY), this);
            backBtn.Clicked += (w) => RaiseWindowClosed(this);
            AddChild(backBtn);
            posY = backBtn.Height + 5f;
			
            //Debug item
            var openAllLevelsBtn = DebugMenuWindow.CreateDebugButton("openAllLevels", "OPEN ALL LEVELS", new Vector2(posX, posY), this);
            // Levels are opened first, and then the menu controller is reloaded so the menus show
            // them.
            openAllLevelsBtn.Clicked += a => 
            {
                GCS.LevelsService.OpenAllLevels();
                ParkingManiaGame.Instance.ReloadMenuController();
            };
            posY = openAllLevelsBtn.Bottom + 5f;

            _freeLivesBtn = DebugMenuWindow.CreateDebugButton("freeLivesBtn", "FREE LIVES: " + DataService.Instance.FreeLivesCount, new Vector2(posX, posY), this);
            _freeLivesBtn.Clicked += a =>
            {
                // Each click adds 5 free lives and then refreshes the labels.
                DataService.Instance.FreeLivesCount += 5;
                _OnShown(this);
            };
            posY = _freeLivesBtn.Bottom + 5f;
			
			_ticketsNumButton = DebugMenuWindow.CreateDebugButton("ticketsNumBtn", "TICKETS NUM: " + CurrencyService.Instance.CurrentTicketsString, new Vector2(posX, posY), this);
            _ticketsNumButton.Clicked += a => 
            {
                // Each click adds 5 tickets through the currency service.
                CurrencyService.Instance.IncTickets(5);
                _OnShown(this);
            };
            posY = _ticketsNumButton.Bottom + 5f;
			
			//Daily tasks
			var openAllDailiesBtn = DebugMenuWindow.CreateDebugButton("openAllDailiesBtn", "OPEN ALL DAILIES", new Vector2(posX, posY), this);
            openAllDailiesBtn.Clicked += a => GCS.DailyTasksService.DebugDailyTasks();
            posY = openAllDailiesBtn.Bottom + 5f;
            
            var generateDailiesBtn = DebugMenuWindow.CreateDebugButton("generateDailiesBtn", "GENERATE DAILIES", new Vector2(posX, posY), this);
            generateDailiesBtn.Clicked += a => GCS.DailyTasksService.GenerateDebugDailyTasks();
            posY = generateDailiesBtn.Bottom + 5f;

            //Right
            posX = generateDailiesBtn.Right + 5f;
            posY = 0f;

            var finishAllLevelsBtn = DebugMenuWindow.CreateDebugButton("finishAllLevelsBtn", "FINISH ALL LEVELS", new Vector2(posX, posY), this);
			// Every level is recorded as finished with 5 stars and a medal.
			finishAllLevelsBtn.Clicked += a => _ChangeFinishedLevels(false, 5, true);
            posY = finishAllLevelsBtn.Bottom + 5f;

            var finishAllBut2Btn = DebugMenuWindow.CreateDebugButton("finishAllBut2Btn", "FINISH ALL BUT 2", new Vector2(posX, posY), this);
            // Same as finishing all, except that level 2 gets no record.
            finishAllBut2Btn.Clicked += a => _ChangeFinishedLevels(true, 5, true);
            posY = finishAllBut2Btn.Bottom + 5f;

            var unfinishAllBtn = DebugMenuWindow.CreateDebugButton("unfinishAll", "UNFINISH ALL LEVELS", new Vector2(posX, posY), this);
			// Every level still gets a record, but with 0 stars and no medal.
			unfinishAllBtn.Clicked += a => _ChangeFinishedLevels(false, 0, false);
            posY = unfinishAllBtn.Bottom + 5f;

            // The blank text is replaced by _OnShown once the window is shown.
            _godModeButton = DebugMenuWindow.CreateDebugButton("godMode", " ", new Vector2(posX, posY), this);
			_godModeButton.Clicked += a =>
			{
			    DataService.Instance.IsCarInvulnerable = !DataService.Instance.IsCarInvulnerable;
			    _OnShown(this);
            };
            posY = _godModeButton.Bottom + 5f;

            Shown += _OnShown;
        }

        /// <summary>
        /// This method serves both as the Shown handler and as the refresh after clicks. It reads
        /// current values rather than tracking them.
        /// </summary>
        private void _OnShown(Window window)
        {
            _freeLivesBtn.Text = "FREE LIVES: " + DataService.Instance.FreeLivesCount;
            _ticketsNumButton.Text = "TICKETS NUM: " + CurrencyService.Instance.CurrentTicketsString;
            _godModeButton.Text = $"GODMODE: {DataService.Instance.IsCarInvulnerable}";

        }

        /// <summary>
        /// The existing level records are cleared, and one record is then added per level from 1 to
        /// LevelMax. With LevelMax 30 and exceptSecond set, 29 records result: levels 1 and 3
        /// through 30. If LevelMax is below 1, the list stays empty.
        /// </summary>
        private void _ChangeFinishedLevels(bool exceptSecond, int stars, bool isMedal)
		{
			DataService.Instance.Levels.Clear();
			
			for (var i = 1; i <= GCS.LevelsService.LevelMax; i++)
			{
				if (i == 2 && exceptSecond) continue;
				
				DataService.Instance.Levels.AddOneLevel(new LevelData(i, stars, isMedal));
			}

			IsLevelsChanged = true;
		}
		
        public void Dispose()
        {
        }
    }
}
