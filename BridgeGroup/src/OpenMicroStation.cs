/*
 * Starts MicroStation on a design file. It reads the program path from one of two registry keys,
 * checks that the design file exists, then launches the program with a workspace argument and that
 * file. Every failure returns -1, most after a message box, and 0 means the process was started.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Forms;

namespace BridgeGroup
{
    public class OpenMicroStation
    {
        string m_regVersion { get; set; }
        string m_ordVersion { get; set; }
        string m_MainFormTitle;
        bool m_OpenIcon;

        public OpenMicroStation(string rVersion, string ordVersion, string mfTitle, bool openIcon)
        {
            m_regVersion = rVersion;
            m_ordVersion = ordVersion;
            m_MainFormTitle = mfTitle;
            m_OpenIcon = openIcon;
        }
        
        ///
        /// Returns 0 on success or -1 on error from attempting to start MicroStation.
        /// The application path is read from the first registry key, falling back
        /// to the second one when that path does not exist.
        /// 
        public int RunMicroStation()
        {
            string path = "";

            // Check for the regular registry key.
            try
            {
                // Registry.GetValue returns null when the key is absent, and File.Exists(null) is
                // false, so that case also moves on to the second key.
                path = (string)Registry.GetValue(m_regVersion, "ApplicationPath", null);
                if (!File.Exists(path))
                {
                    path = (string)Registry.GetValue(m_ordVersion, "ApplicationPath", null);
                }
            }
            catch
            {
                MessageBox.Show("Unable to find MicroStation Path via registry. Please contact your CAD Administrator.");
                return -1;
            }

            try
            {
                if (File.Exists(path))
                {
                    if (m_MainFormTitle.Trim().Length > 0)
                    {
                        // The title is treated as a file path and its extension is swapped for
                        // .dgn, e.g. "C:\Jobs\Span1.prj" gives "C:\Jobs\Span1.dgn".
                        string dirName = System.IO.Path.GetDirectoryName(m_MainFormTitle);
                        string fileName = Path.GetFileNameWithoutExtension(m_MainFormTitle);
                        if (!File.Exists(dirName + "\\" + fileName + ".dgn"))
                        {
                            System.Windows.Forms.MessageBox.Show("Unable to find the file. Run the project solution and try again.");
                            return -1;
                        }

                        Process microstationProcess = new Process();
                        microstationProcess.EnableRaisingEvents = false;
                        microstationProcess.StartInfo.FileName = path;
                        // With the flag set, the .dgn path is passed; otherwise the title is
                        // passed unchanged, even if it names another file.
                        if (m_OpenIcon)
                        {
                            microstationProcess.StartInfo.Arguments = "-ws_GARTATOR_USER=1 \"" + dirName + "\\" + fileName + ".dgn\"";
                        }
                        else
                        {
                            microstationProcess.StartInfo.Arguments = "-ws_GARTATOR_USER=1 \"" + m_MainFormTitle + "\"";
                        }
                        microstationProcess.Start();
                        // Dispose frees only this handle, and the started program keeps running.
                        microstationProcess.Dispose();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Did you save and run the project?  Do this first and then try again.");
                        return -1;
                    }
                }
                else
                {
                    // Neither registry path points to an existing file, and this case shows no
                    // message.
                    return -1;
                }
            }
            catch(Exception ex) { AppCommon.LogEx(ex); return -1; }
            // Reached only after the process was started.
            return 0;
        }
    }
}
