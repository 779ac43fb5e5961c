/*
 * Reads each item from a primary loader and retries it from a backup loader only when the primary
 * read fails, reporting items that neither loader has. Every LoadItem overload follows this
 * pattern and returns true if either source had the item. Version, storage loading, completion and
 * subtree navigation go to the primary loader only, so the backup is never moved into a subtree by
 * this class.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json.Linq;


namespace ParkingMania.Services.SaveGame
{
    class CombinedLoader : ILoader
    {
        /// <summary>
        /// The primary source, which also receives every call other than item reads.
        /// </summary>
        ILoader _loader;
        /// <summary>
        /// Consulted only for items the primary lacks.
        /// </summary>
        ILoader _backupLoader;

        public CombinedLoader(ILoader loader, ILoader backupLoader)
        {
            _loader = loader;
            _backupLoader = backupLoader;
        }

        public int LoaderVersion
        {
            get { return _loader.LoaderVersion; }
        }
        /// <summary>
        /// When IS_SAVEGAME_CHECK_KEYS is set, an item missing from both loaders fails an
        /// assertion; otherwise it is only traced. Example message: Missing System.Int32 key
        /// 'coins'.
        /// </summary>
        static void _AssertIfItemNotLoaded(bool isLoaded, string itemName, Type type)
        {
            string msg = string.Format("Missing {0} key '{1}'", type, itemName);
            if (DebugDefines.IS_SAVEGAME_CHECK_KEYS)
            {
                Trace.Assert(isLoaded, msg);
            }
            else
            {
                Trace.WriteLineIf(!isLoaded, msg);
            }
        }

        /// <summary>
        /// Example: if the primary lacks "coins" and the backup holds 5, this returns true with
        /// value 5. If neither has it, it returns false, and value holds whatever the backup's
        /// failed read produced.
        /// </summary>
        public bool LoadItem(string itemName, out int value, int defaultValue)
        {
            if (_loader.LoadItem(itemName, out value, defaultValue))
            {
                return true;
            }

            bool loadedFromBackup = _backupLoader.LoadItem(itemName, out value, defaultValue);

            _AssertIfItemNotLoaded(loadedFromBackup, itemName, typeof(int));

            return loadedFromBackup;
        }

        public bool LoadItem(string itemName, out DateTime value, DateTime defaultValue)
        {
            if (_loader.LoadItem(itemName, out value, defaultValue))
            {
                return true;
            }

            bool loadedFromBackup = _backupLoader.LoadItem(itemName, out value, defaultValue);

            _AssertIfItemNotLoaded(loadedFromBackup, itemName, typeof(DateTime));
            
            return loadedFromBackup;
        }

        public bool LoadItem(string itemName, out TimeSpan value, TimeSpan defaultValue)
        {
            if (_loader.LoadItem(itemName, out value, defaultValue))
            {
                return true;
            }

            bool loadedFromBackup = _backupLoader.LoadItem(itemName, out value, defaultValue);
            
            _AssertIfItemNotLoaded(loadedFromBackup, itemName, typeof(TimeSpan));
            
            return loadedFromBackup;
        }

        public bool LoadItem(string itemName, out float value, float defaultValue)
        {
            if (_loader.LoadItem(itemName, out value, defaultValue))
            {
                return true;
            }

            bool loadedFromBackup = _backupLoader.LoadItem(itemName, out value, defaultValue);
            
            _AssertIfItemNotLoaded(loadedFromBackup, itemName, typeof(float));
            
            return loadedFromBackup;
        }

        public bool LoadItem(string itemName, out bool value, bool defaultValue)
        {
            if (_loader.LoadItem(itemName, out value, defaultValue))
            {
                return true;
            }

            bool loadedFromBackup = _backupLoader.LoadItem(itemName, out value, defaultValue);
            
            _AssertIfItemNotLoaded(loadedFromBackup, itemName, typeof(bool));
            
            return loadedFromBackup;
        }

        public bool LoadItem(string itemName, out long value, long defaultValue)
        {
            if (_loader.LoadItem(itemName, out value, defaultValue))
            {
                return true;
            }

            bool loadedFromBackup = _backupLoader.LoadItem(itemName, out value, defaultValue);

            _AssertIfItemNotLoaded(loadedFromBackup, itemName, typeof(long));
            
            return loadedFromBackup;
        }

        public bool LoadItem(string itemName, out ulong value, ulong defaultValue)
        {
            if (_loader.LoadItem(itemName, out value, defaultValue))
            {
                return true;
            }

            bool loadedFromBackup = _backupLoader.LoadItem(itemName, out value, defaultValue);

            _AssertIfItemNotLoaded(loadedFromBackup, itemName, typeof(ulong));
            
            return loadedFromBackup;
        }

        public bool LoadItem(string itemName, out string value, string defaultValue)
        {
            if (_loader.LoadItem(itemName, out value, defaultValue))
            {
                return true;
            }

            bool loadedFromBackup = _backupLoader.LoadItem(itemName, out value, defaultValue);
            
            _AssertIfItemNotLoaded(loadedFromBackup, itemName, typeof(string));

            return loadedFromBackup;
        }


        public bool LoadItem(string itemName, out JObject value, JObject defaultValue)
        {
            if (_loader.LoadItem(itemName, out value, defaultValue))
            {
                return true;
            }

            bool loadedFromBackup = _backupLoader.LoadItem(itemName, out value, defaultValue);

            _AssertIfItemNotLoaded(loadedFromBackup, itemName, typeof(JObject));

            return loadedFromBackup;
        }
        /// <summary>
        /// Only the primary reads from storage. The backup is expected to be ready already.
        /// </summary>
        public bool LoadFromStorage()
        {
            return _loader.LoadFromStorage();
        }
        public void OnLoadCompleted()
        {
            _loader.OnLoadCompleted();
        }

        /// <summary>
        /// Navigation moves only the primary, so backup reads always use the backup's own current
        /// position.
        /// </summary>
        public void EnterSubtree(string itemName, int arrayElement = -1)
        {
            _loader.EnterSubtree(itemName, arrayElement);
        }
        public void LeaveSubtree()
        {
            _loader.LeaveSubtree();
        }
    }
}
