/*
 * Sends Trace output to "trace.log" in RAM storage while logging is on. StartLogging opens the
 * file for append, or creates it, and starts the file afresh once it reaches 100,000,000 bytes. It
 * then attaches a text listener. StopLogging writes a closing line, flushes, detaches the listener
 * and disposes the stream. The _isLogging flag makes repeated calls to either method do nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixrivan.Engine;
using static Ixrivan.Engine.Tools.FileStorage;

namespace ParkingMania.Services.Logging
{
    public static class Logger
    {
        private const string FILENAME = "trace.log";
        private static bool _isLogging;
        private static System.IO.Stream _file;
        private static TraceListener _listener;

        public static void StartLogging()
        {
            if (_isLogging) return;
            _isLogging = true;
            // With AutoFlush, each trace write reaches the stream right away, so entries survive
            // if the app exits without StopLogging.
            Trace.AutoFlush = true;
            try
            {
                bool fileExists = RAMStorage.FileExists(FILENAME);
                _file = RAMStorage.OpenFile(FILENAME, fileExists ? System.IO.FileMode.Append : System.IO.FileMode.CreateNew);
                // Size cap: a file of 100,000,000 bytes or more is reopened with Create, which
                // truncates it.
                if (_file.Length >= 100000000)
                {
                    _file.Close();
                    _file = RAMStorage.OpenFile(FILENAME, System.IO.FileMode.Create);
                }
                _listener = new TextWriterTraceListener(_file);
                Trace.Listeners.Add(_listener);
            }
            catch (Exception ex)
            {
                // If opening fails, _isLogging stays true, so further StartLogging calls do
                // nothing until StopLogging runs.
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        public static void StopLogging()
        {
            if (!_isLogging) return;
            _isLogging = false;
            Trace.WriteLine("Stopped logging at " + DateTime.Now);
            Trace.Flush();
            if (_listener != null)
            {
                Trace.Listeners.Remove(_listener);
                _listener = null;
            }
            if (_file != null)
                _file.Dispose();
        }
    }
}
