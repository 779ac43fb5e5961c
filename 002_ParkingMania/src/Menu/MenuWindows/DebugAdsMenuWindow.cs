/*
 * A debug modal window with three buttons that each flip one ad flag: AdsSettings.NoAds,
 * AdsSettings.MoreAds, and AdService.TestTorralioAds. Every click flips its flag and then rewrites
 * all three labels through _UpdateButtons. The labels are also rewritten whenever the window is
 * shown, so they match changes made elsewhere. Buttons are stacked vertically, each placed 5 units
 * below the previous one's bottom.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Ads;

namespace ParkingMania.Menu.MenuWindows
{
    public class DebugAdsMenuWindow : ClosableModalWindow
    {
		private SlicedButton _noAdsBtn;
        private SlicedButton _moreAdsBtn;
        private SlicedButton _testTorralioAdsBtn;

        public DebugAdsMenuWindow() : base("debugAdsWnd")
		{
			var posX = 0f;
		    var posY = 0f;
			
	        // Despite its variable name, this is the BACK button that closes the window.
	        var finishAllLevelsBtn = MenuPresets.CreateBlueButton("BACK", MenuPresets.Font23, "backBtn");
	        finishAllLevelsBtn.Clicked += (w) => RaiseWindowClosed(this);
	        AddChild(finishAllLevelsBtn);
	        posY = finishAllLevelsBtn.Height + 5f;
		
	        //Debug item
	        _noAdsBtn = DebugMenuWindow.CreateDebugButton("noAdsBtn", "NO ADS: ", new Vector2(posX, posY), this);
	        _noAdsBtn.Clicked += _OnNoAdsBtnClicked;
	        posY = _noAdsBtn.Bottom + 5f;
			
	        _moreAdsBtn = DebugMenuWindow.CreateDebugButton("_moreAdsBtn", "MORE ADS: ", new Vector2(posX, posY), this);
		    _moreAdsBtn.Clicked += _OnMoreAdsBtnClicked;
	        posY = _moreAdsBtn.Bottom + 5f;
			
			_testTorralioAdsBtn = DebugMenuWindow.CreateDebugButton("_testTorralioAdsBtn", "TEST TORRALIO ADS: ", new Vector2(posX, posY), this);
		    _testTorralioAdsBtn.Clicked += _OnTestTorralioAdsBtnClicked;
	        posY = _testTorralioAdsBtn.Bottom + 5f;
			
		    //events
		    Shown += (window) => _UpdateButtons();
        }

        private void _OnNoAdsBtnClicked(Window window)
        {
			AdsSettings.NoAds = !AdsSettings.NoAds;

			_UpdateButtons();
        }
		
        private void _OnMoreAdsBtnClicked(Window window)
        {
            AdsSettings.MoreAds = !AdsSettings.MoreAds;

			_UpdateButtons();
        }
		
		private void _OnTestTorralioAdsBtnClicked(Window window)
        {
            AdService.TestTorralioAds = !AdService.TestTorralioAds;

			_UpdateButtons();
        }

        /// <summary>
        /// All three labels are rebuilt together, each as its prefix followed by ON or OFF.
        /// </summary>
        private void _UpdateButtons()
        {
			_noAdsBtn.Text = "NO ADS: " + (AdsSettings.NoAds ? "ON" : "OFF");
			_moreAdsBtn.Text = "MORE ADS: " + (AdsSettings.MoreAds ? "ON" : "OFF");
			_testTorralioAdsBtn.Text = "TEST TORRALIO ADS: " + (AdService.TestTorralioAds ? "ON" : "OFF");
        }
    }
}
