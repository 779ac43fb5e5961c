/*
 * Keeps the player's money and ticket counts for the game loop, with the current instance
 * reachable through the static Instance. The constructor loads both counts from the default
 * loader, and OnSave writes them only to the server saver. Every change updates the field first
 * and then raises events, so handlers read the new total. DecMoney, IncTickets and DecTickets also
 * ask DataService to save user data at once, while IncMoney only logs, updates and raises events.
 */
using System;
using Ixrivan.Engine.Services;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Services.SaveGame;

namespace ParkingMania.Services
{
    public sealed class CurrencyService : GameComponent, ISaveable
    {
        /// <summary>
        /// newTotalAmount is the total after the change and delta is the amount passed in, always
        /// positive for a removal: DecMoney(30) on 100 raises (70, 30).
        /// </summary>
        public delegate void MoneyCallback(int newTotalAmount, int delta);

        private readonly ILogger _logger;

        private int _currentMoney;
        private int _ticketsNum;

        public static CurrencyService Instance { get; private set; }

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event MoneyCallback MoneyAdded = (a, b) => { };
        public event MoneyCallback MoneyRemoved = (a, b) => { };
        public event MoneyCallback MoneyChanged = (a, b) => { };
        public event Action<int> TicketsAmountChanged = a => { };

        /// <summary>
        /// Enabled is false, so the game loop never calls Update; the counts are loaded here before
        /// Initialize runs.
        /// </summary>
        public CurrencyService(Game game) : base(game)
        {
            Instance = this;
            Enabled = false;

            _logger = LoggingService.GetLogger<CurrencyService>();

            OnLoad(SaveGameLoaders.Default);
        }

        protected override void Dispose(bool disposing)
        {
            // Instance is cleared only on an explicit Dispose, not on the finalizer path.
            if (disposing)
                Instance = null;

            base.Dispose(disposing);
        }

        public int CurrentMoney
        {
            get { return _currentMoney; }
        }

        public string CurrentMoneyString
        {
            get { return DataService.GetSeparatedString(CurrentMoney); }
        }

        public int CurrentTickets
        {
            get { return _ticketsNum; }
        }

        public string CurrentTicketsString
        {
            get { return DataService.GetSeparatedString(CurrentTickets); }
        }


        public void OnLoad(ILoader loader)
        {
            // A missing key leaves the count at 0.
            loader.LoadItem("money.current_acc", out _currentMoney, 0);

            loader.LoadItem("stickerbook.ticketsNum_acc", out _ticketsNum, 0);
        }

        public void OnSave(ISaver saverLocal, ISaver saverServer)
        {
            // Nothing goes to saverLocal; both counts are stored on the server side only.
            saverServer.SaveItem("money.current_acc", _currentMoney);
            saverServer.SaveItem("stickerbook.ticketsNum_acc", _ticketsNum);
        }

        public void IncMoney(int amount)
        {
            // The log shows the old total before the addition, e.g. "IncMoney 100+50" ending at
            // 150.
            _logger.Log(string.Format("IncMoney {0}+{1}", CurrentMoney, amount));
            _currentMoney += amount;
            MoneyAdded(CurrentMoney, amount);
            MoneyChanged(CurrentMoney, amount);
        }

        public void DecMoney(int amount)
        {
            _logger.Log(string.Format("DecMoney {0}-{1}", CurrentMoney, amount));
            _currentMoney -= amount;
            MoneyRemoved(CurrentMoney, amount);
            // MoneyChanged follows MoneyRemoved with the same arguments, so listeners on both see
            // the change twice.
            MoneyChanged(CurrentMoney, amount);
            DataService.Instance.SaveUserData("DecMoney " + amount.ToString());
        }

        public void IncTickets(int amount)
        {
            _ticketsNum += amount;
            TicketsAmountChanged(_ticketsNum);
            // Lifetime stats grow only on gains; DecTickets leaves TotalTicketsEarned untouched.
            DataService.Instance.GameStats.TotalTicketsEarned += amount;
            DataService.Instance.SaveUserData("Tickets amount inc");
        }

        public void DecTickets(int amount)
        {
            _ticketsNum -= amount;
            TicketsAmountChanged(_ticketsNum);
            DataService.Instance.SaveUserData("Tickets amount dec");

        }
    }
}
