/*
 * Answers whether a bundled file exists, by listing the asset folder on Android and checking the
 * file system elsewhere, and hands out seekable streams for such files. When the bundled stream
 * cannot seek, the file is copied once into isolated storage and the copy is opened instead. The
 * copied path is recorded in a static list, so later calls for that path close the fresh stream
 * and reopen the copy.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Collections.Generic;
using Ixrivan.Engine;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services.Data
{
    using Path = System.IO.Path;
    public static class FileStorage
    {
        public static bool ROMFileExists (string path)
        {
            bool exists = false;
            if (Platform.IsAndroid) {
                string dirName = Path.GetDirectoryName (path);
                string fileName = Path.GetFileName (path);
				// The Android check compares the names from the listing with ordinal equality, so
				// the match is exact and case-sensitive.
				string[] files = Game.Activity.Assets.List (dirName);
                exists = files.Contains (fileName);
            }
            else {
                exists = File.Exists (path);
            }
            return exists;
        }


        public static Stream ROMOpenForSeeking (string path)
        {
            if (!ROMFileExists(path)) {
                // A missing file gives null rather than an exception.
                return null;
            }
            
            Stream stream = TitleContainer.OpenStream (path);
            if (!stream.CanSeek) {
                if (!_pathsCachedForSeeking.Contains (path)) {
                    try {
                        RAMStorage.CreateDirectory (Path.GetDirectoryName (path));
                        using (stream) {
                            using (Stream dest = RAMStorage.CreateFile (path)) {
                                stream.CopyTo (dest);
                                _pathsCachedForSeeking.Add (path);
                            }
                        }
                    }
                    catch (Exception e) {
                        // Any copy failure is rethrown with the path attached, and that path is
                        // not recorded as cached.
                        throw new Exception ("Failed to copy file to RAM: " + path, e);
                    }
                }
                else {
                    stream.Close ();
                }
                return RAMStorage.OpenFile (path, FileMode.Open);
            }
            return stream;
        }


		public static IsolatedStorageFile RAMStorage
		{
			get {
			    if (Platform.IsWindows) {
			        return IsolatedStorageFile.GetUserStoreForDomain();
			    }
			    else {
			        return IsolatedStorageFile.GetUserStoreForApplication();
			    }
			}
		}

		private static List<string> _pathsCachedForSeeking = new List<string>();
    }
}
