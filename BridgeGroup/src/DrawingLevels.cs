using System;
using System.Linq;
using Bentley.Interop.MicroStationDGN;

namespace BridgeGroup
{
    /// <summary>
    /// Turns level names into Level objects from the active design file.
    /// </summary>
    public static class DrawingLevels
    {
        /// <summary>
        /// Gets level from the current DGN Levels, falling back to the "Default" level.
        /// </summary>
        /// <param name="microstationApplication"></param>
        /// <param name="levelName"></param>
        /// <returns></returns>
        public static Level LevelFromName(Application microstationApplication, string levelName)
        {
            Level level;

            // Find returns null for a name it does not hold, and that switches to the fallback as
            // an exception does.
            try
            {
                level = microstationApplication.ActiveDesignFile.Levels.Find(levelName, null);

                if (level != null)
                {
                    return level;
                }
            }
            catch
            {
            }
            System.Console.WriteLine("Level [" + levelName + "] not found. Setting element to level 0.");

            // Falls back to the level named "Default". If that level is missing too, this lookup
            // returns null.
            level = microstationApplication.ActiveDesignFile.Levels.Find("Default", null);

            return level;
        }
    }

}
