using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Android.Content;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Tools
{
    /// <summary>
    /// Gives access to bundled assets on Android and plain files elsewhere, plus an app-private
    /// isolated store used as a seekable copy target.
    /// </summary>
    public static class FileStorage
    {
        #region asset access

        public static bool ROMFileExists(string path)
        {
            bool exists = false;
            if (Platform.IsAndroid)
            {
                // On Android the file is looked up by listing its asset directory and checking
                // whether the name is in that list. Elsewhere the plain file system is used.
                var directory = Path.GetDirectoryName(path);
                var file = Path.GetFileName(path);
                exists = ((Android.Content.Context)Microsoft.Xna.Framework.Game.Activity).Assets.List(directory).Contains(file);
            }
            else exists = File.Exists(path);

            return exists;
        }

        static List<string> _pathsCachedForSeeking = new List<string>();

        /// <summary>
        /// Returns a seekable stream for an asset, or null if the asset does not exist. A
        /// non-seekable asset is copied once into RAMStorage under the same path, and every later
        /// call opens that copy.
        /// </summary>
        public static Stream ROMOpenForSeeking(string path)
        {
            if (!ROMFileExists(path)) return null;

            var file = TitleContainer.OpenStream(path);
            if (!file.CanSeek) //we need to copy the file, if it is not seeking (needed, when reading asset files)
            {

                // Only paths copied during this process run are in this list. The first call after
                // a restart copies again, and CreateFile overwrites the earlier copy.
                if (!_pathsCachedForSeeking.Contains(path))
                {
                    //the file does not have our path as key, cache it
                    try
                    {
                        RAMStorage.CreateDirectory(Path.GetDirectoryName(path));

                        using (file)
                        {
                            using (var nFile = RAMStorage.CreateFile(path))
                            {
                                file.CopyTo(nFile);
                                // The path is recorded only after the copy completes. A failed
                                // copy is retried on the next call.
                                _pathsCachedForSeeking.Add(path);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in creating the directory or copying is rethrown with the
                        // path, and the original exception is kept as the inner one.
                        throw new Exception("Failed to copy file to RAM: " + path, ex);
                    }
                }
                else file.Close();

                // Each call returns a new stream on the copy, and the caller must dispose it.
                return RAMStorage.OpenFile(path, FileMode.Open);
            }
            else return file;
        }

        /// <summary>
        /// Returns the isolated storage area for the current app. This is kind of a RAM disk and allows to
        /// store stuff there that cannot be ziped on android (because it must be non-compressed)
        /// Folder: /data/data/&lt;appname&gt;/files
        /// </summary>
        public static IsolatedStorageFile RAMStorage
        {
            get
            {
                // Windows uses the domain store, and every other platform uses the application
                // store.
                if (Platform.IsWindows)
                    return IsolatedStorageFile.GetUserStoreForDomain();
                else return IsolatedStorageFile.GetUserStoreForApplication();
            }
        }


        /// <summary>
        /// Reads the personal user catalog of the current user. This is only valid on windows (Android
        /// does not have an "Environment.SpecialFolder.Personal" and using the path "/mnt/sdcard" that may exist
        /// on android is not recommended).
        /// </summary>
        public static string PersonalUserCatalogPath { get { return System.Environment.GetFolderPath(Environment.SpecialFolder.Personal); } }

        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }
        #endregion
    }
}
