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

            // Only an exception switches to the fallback. If Find returns null without throwing,
            // the null is passed back unchanged.
            try
            {
                level = microstationApplication.ActiveDesignFile.Levels.Find(levelName, null);

                return level;
            }
            catch
            {
                System.Console.WriteLine("Level [" + levelName + "] not found. Setting element to level 0.");
            }

            // Falls back to the level named "Default". If that level is missing too, this lookup
            // can throw to the caller.
            level = microstationApplication.ActiveDesignFile.Levels.Find("Default", null);

            return level;
        }
    }

}
