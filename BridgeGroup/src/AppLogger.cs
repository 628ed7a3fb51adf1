/*
 * Sends Trace output to a log file. The constructor creates the file, adds a listener for it to
 * the shared Trace listeners and writes the title, so later Trace writes, including exception
 * logs, land there too.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace BridgeGroup
{
    public class AppLogger
    {
        public TextWriterTraceListener signsListener;

        public AppLogger(string path, string logTitle)
        {
            try
            {
                StartLogger(path);
                WriteLine(logTitle);
            }
            catch(Exception ex) { AppCommon.LogEx(ex); }
        }

        /// <summary>
        /// Joins the AppData path and the given parts with no separator added, so each part needs a
        /// leading backslash, e.g. "\Parent\Logs" gives &lt;AppData&gt;\Parent\Logs.
        /// </summary>
        public string BuildAppLoggerFolder(string parentfolder, string parentandlogfolder)
        {
            string folderpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            if (!System.IO.Directory.Exists(folderpath + parentfolder))
            {
                System.IO.Directory.CreateDirectory(folderpath + parentfolder);
            }
            if (!System.IO.Directory.Exists(folderpath + parentandlogfolder))
            {
                System.IO.Directory.CreateDirectory(folderpath + parentandlogfolder);
            }

            return folderpath + parentandlogfolder;
        }

        private void StartLogger(string logFileName)
        {
            try
            {
                // File.Create replaces any earlier log of the same name.
                Stream logFile = File.Create(logFileName);
                signsListener = new TextWriterTraceListener(logFile);
                Trace.Listeners.Add(signsListener);
            }
            catch(Exception ex) { AppCommon.LogEx(ex); }
        }

        public void WriteLine(string s)
        {
            Trace.WriteLine(s);
            Trace.Flush();
        }
    }
}
