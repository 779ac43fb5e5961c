/*
 * Debug window of toggles for global performance settings: FPS display with fixed timestep,
 * preloaded R-tree, traffic, double timestep, sensor-based AI and a three-step render slideshow.
 * Each handler flips a static flag owned by another class, so the change applies game-wide and
 * stays in effect after the window closes. _UpdateButtons refreshes the captions from those flags
 * when the window is shown and after each toggle. The FPS button keeps a fixed caption, and the
 * slideshow button's caption is set by its own handler.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Render2D.Scenes;
using ParkingMania.Menu;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Model;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
    public class DebugPerfomanceMenuWindow : ClosableModalWindow
    {
        #region Buttons

        private SlicedButton _rTreeBtn;
        private SlicedButton _trafficBtn;
        private SlicedButton _timestepBtn;
        private SlicedButton _aiSensorsBtn;
        private SlicedButton _renderSlideshowBtn;

        #endregion

        /// <summary>
        /// Cycle position, where 0 is off, 1 is fast and 2 is slow. Starting at 2 when the
        /// slideshow is already on means the next click turns it off.
        /// </summary>
        private int _slideShowMode = BasicRenderScene2D.IsSlideshow ? 2 : 0;

        public DebugPerfomanceMenuWindow() : base("debugPerfomanceWnd")
        {
            float x = 0, y = 0;

            //Back btn
            SlicedButton backBtn = MenuPresets.CreateBlueButton("BACK", MenuPresets.Font23, "backBtn");
            backBtn.Clicked += (w => RaiseWindowClosed(this));
            AddChild(backBtn);
            y += backBtn.Height + 5;

            //FPS btn
            SlicedButton _fpsBtn = DebugMenuWindow.CreateDebugButton("toggleFpsBtn", "TOGGLE FPS", new Vector2(x, y), this);
            _fpsBtn.Clicked += _OnToggleFpsBtnClicked;
            y = _fpsBtn.Bottom + 5;

            //RTree Btn
            _rTreeBtn = DebugMenuWindow.CreateDebugButton("_rTreeBtn", "PRELOAD RTREE: ", new Vector2(x, y), this);
            _rTreeBtn.Clicked += _OnRTreeBtnClicked;
            y = _rTreeBtn.Bottom + 5;

            //Traffice Btn
            _trafficBtn = DebugMenuWindow.CreateDebugButton("_trafficBtn", "TRAFFIC: ", new Vector2(x, y), this);
            _trafficBtn.Clicked += _OnTrafficBtnClicked;
            y = _trafficBtn.Bottom + 5;

            //Timestep btn
            _timestepBtn = DebugMenuWindow.CreateDebugButton("_timestepBtn", "TIMESTEP: ", new Vector2(x, y), this);
            _timestepBtn.Clicked += _OnTimestepBtnClicked;
            y = _timestepBtn.Bottom + 5;

            //Sensors
            _aiSensorsBtn = DebugMenuWindow.CreateDebugButton("_aiSensorsBtn", "AI SENSORS: ", new Vector2(x, y), this);
            _aiSensorsBtn.Clicked += _OnAiSensorsBtnClicked;
            y = _aiSensorsBtn.Bottom + 5;

            // The second column starts 5 to the right of the BACK button, back at the top.
            x = backBtn.Right + 5;
            y = 0;

            //Render Slideshow
            _renderSlideshowBtn = DebugMenuWindow.CreateDebugButton("_renderSlideshowBtn",
                "RENDER SLIDESHOW: OFF", new Vector2(x, y), this);
            _renderSlideshowBtn.Clicked += _OnRenderSlideshowBtnClicked;
            y = _renderSlideshowBtn.Bottom + 5;

            // Captions are filled in on each show, so they reflect flags that may have changed
            // elsewhere since the window was built.
            Shown += w => _UpdateButtons();
        }

        private void _OnToggleFpsBtnClicked(Window window)
        {
            // Fixed timestep is set to the opposite of the debug flag: with FPS shown the game
            // runs unfixed, and with FPS hidden it runs fixed.
            GE.DebugService.IsEnabled = !GE.DebugService.IsEnabled;
            ParkingManiaGame.Instance.IsFixedTimeStep = !GE.DebugService.IsEnabled;
        }

        private void _OnRTreeBtnClicked(Window window)
        {
            ParkingMania.Services.Data.LevelLayers.IsUsingPreloadedRTree = !ParkingMania.Services.Data.LevelLayers.IsUsingPreloadedRTree;
            _UpdateButtons();
        }

        private void _OnTrafficBtnClicked(Window window)
        {
            TrafficService.IsTrafficOn = !TrafficService.IsTrafficOn;
            _UpdateButtons();
        }

        private void _OnTimestepBtnClicked(Window window)
        {
            LevelModel.IsDoubleTimestep = !LevelModel.IsDoubleTimestep;
            _UpdateButtons();
        }

        private void _OnAiSensorsBtnClicked(Window window)
        {
            TrafficService.UseSensorsInsteadOfRaycasts = !TrafficService.UseSensorsInsteadOfRaycasts;
            _UpdateButtons();
        }

        private void _OnRenderSlideshowBtnClicked(Window window)
        {
            // Advance and wrap through 0, 1, 2 and back to 0; for example, from 2 the sum 3 % 3
            // gives 0, which is OFF.
            _slideShowMode++;
            _slideShowMode %= 3;

            string mode_txt;

            switch (_slideShowMode)
            {
                case 0:
                    BasicRenderScene2D.IsSlideshow = false;
                    mode_txt = "OFF";
                    break;
                case 1:
                    BasicRenderScene2D.IsSlideshow = true;
                    // FAST uses a 0.1 interval, shorter than the 0.25 used by SLOW.
                    BasicRenderScene2D.SlideshowInterval = 0.1f;
                    mode_txt = "FAST";
                    break;
                // Case 2 and default share the SLOW settings; the modulo above keeps the value
                // within 0 to 2.
                case 2:
                default:
                    BasicRenderScene2D.IsSlideshow = true;
                    BasicRenderScene2D.SlideshowInterval = 0.25f;
                    mode_txt = "SLOW";
                    break;
            }

            _renderSlideshowBtn.Text = "RENDER SLIDESHOW: " + mode_txt;
        }

        /// <summary>
        /// Rewrites four captions from the current static flags. The timestep caption shows 2/60s
        /// when double timestep is on and 1/60s otherwise.
        /// </summary>
        private void _UpdateButtons()
        {
            _rTreeBtn.Text = "PRELOADED RTREE: " + (LevelLayers.IsUsingPreloadedRTree ? "ON" : "OFF");
            _trafficBtn.Text = "TRAFFIC: " + (TrafficService.IsTrafficOn ? "ON" : "OFF");
            _timestepBtn.Text = "TIMESTEP: " + (LevelModel.IsDoubleTimestep ? "2/60s" : "1/60s");
            _aiSensorsBtn.Text = "AI SENSORS: " + (TrafficService.UseSensorsInsteadOfRaycasts ? "ON" : "OFF");
        }
    }
}
