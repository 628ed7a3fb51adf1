/*
 * Reports whether MicroStation is installed. It reads the ApplicationPath value under the first
 * registry key given at construction, then the second, and returns true as soon as one names an
 * existing file. Errors are logged and give false.
 */
using Microsoft.Win32;
using System;

namespace BridgeGroup
{
    public class TestForMicroStation
    {
        string m_regversion { get; set; }
        string m_ordversion { get; set; }

        public TestForMicroStation(string rVersion, string ORDVersion)
        {
            m_regversion = rVersion;
            m_ordversion = ORDVersion;
        }

        public bool FoundMicroStation()
        {
            string AppPath = string.Empty;
            try
            {
                AppPath = (string)Registry.GetValue(m_regversion, "ApplicationPath", null);
                // A missing key or value makes GetValue return null, and File.Exists(null) is
                // false, so the second key is tried.
                if (System.IO.File.Exists(AppPath))
                {
                    return true;
                }

                AppPath = (string)Registry.GetValue(m_ordversion, "ApplicationPath", null);
                if (System.IO.File.Exists(AppPath))
                {
                    return true;
                }                
            }
            catch (Exception ex) 
            {
                AppCommon.LogEx(ex);
            }
            return false;
        }
    }   
}
