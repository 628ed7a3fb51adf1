/*
 * Opens a .tif with its associated program or loads a .jpg as a Bitmap. Callers pass names without
 * extension, and sPath is joined directly, so it needs a trailing separator.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace BridgeGroup
{
    public class ShowImage
    {
        public static void OpenTiff(string sPath, string sImage)
        {
            try
            {
                if (File.Exists(sPath + sImage + ".tif"))
                {
                    Process.Start(sPath + sImage + ".tif");
                }
                else
                {
                    MessageBox.Show("Unable to find the image drawings\\" + sImage + ".tif");
                }
            }
            catch(Exception ex) { AppCommon.LogEx(ex); }
            
        }

        public static Bitmap LoadImageFromFile(string s)
        {
            // Throws if the file is missing, since nothing here catches it.
            return new Bitmap(s + ".jpg");
        }
    }
}
