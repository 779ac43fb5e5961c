/*
 * Wraps an ISaver and runs a callback before forwarding each item write, so the owner learns which
 * wrapper a value passes through. Only the SaveItem overloads fire the callback. SaveToStorage,
 * EnterSubtree and LeaveSubtree forward silently, so subtree navigation through one wrapper does
 * not change any state the callback keeps.
 */
using System;
using Newtonsoft.Json.Linq;


namespace ParkingMania.Services.SaveGame
{
    internal class SaverProxy : ISaver
    {
        private ISaver _saver;

        /// <summary>
        /// Runs before the value reaches the wrapped saver, so any bookkeeping it does, such as
        /// opening or closing a block, happens ahead of the write.
        /// </summary>
        private Action _onSaveItemCallback;


        public int SaverVersion
        {
            get { return _saver.SaverVersion; }
        }
        

        public SaverProxy(ISaver saver, Action onSaveItemCallback)
        {
            _saver = saver;
            _onSaveItemCallback = onSaveItemCallback;
        }


        public void SaveItem(string itemName, int value)
        {
            // Callback first, then the write; every overload below keeps this order.
            _onSaveItemCallback();
            _saver.SaveItem(itemName, value);
        }

        public void SaveItem(string itemName, DateTime value)
        {
            _onSaveItemCallback();
            _saver.SaveItem(itemName, value);
        }

        public void SaveItem(string itemName, TimeSpan value)
        {
            _onSaveItemCallback();
            _saver.SaveItem(itemName, value);
        }

        public void SaveItem(string itemName, float value)
        {
            _onSaveItemCallback();
            _saver.SaveItem(itemName, value);
        }

        public void SaveItem(string itemName, bool value)
        {
            _onSaveItemCallback();
            _saver.SaveItem(itemName, value);
        }

        public void SaveItem(string itemName, long value)
        {
            _onSaveItemCallback();
            _saver.SaveItem(itemName, value);
        }

        public void SaveItem(string itemName, ulong value)
        {
            _onSaveItemCallback();
            _saver.SaveItem(itemName, value);
        }

        public void SaveItem(string itemName, string value)
        {
            _onSaveItemCallback();
            _saver.SaveItem(itemName, value);
        }

        public void SaveItem(string itemName, JObject value)
        {
            _onSaveItemCallback();
            _saver.SaveItem(itemName, value);
        }

        public void SaveToStorage()
        {
            _saver.SaveToStorage();
        }


        /// <summary>
        /// No callback here: subtree navigation goes straight to the wrapped saver without
        /// notifying the owner.
        /// </summary>
        public void EnterSubtree(string itemName, int arrayElement = -1)
        {
            _saver.EnterSubtree(itemName, arrayElement);
        }

        public void LeaveSubtree()
        {
            _saver.LeaveSubtree();
        }
    }
}
