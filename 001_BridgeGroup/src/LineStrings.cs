using System;
using System.Collections.Generic;
using System.Linq;
using Bentley.Interop.MicroStationDGN;

namespace BridgeGroup
{
    /// <summary>
    /// A group of Line functionality that pertains to lines and their creation, etc.
    /// </summary>
    public class LineStrings
    {
        /// <summary>
        /// Name written into element tags by TagLineString.
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// Microstation Application base.
        /// </summary>
        Application microstationApplication { get; set; }

        /// <summary>
        /// Adds tags (CURRENTPROGRAMNAME|CURRENTPROGRAMUSER|USERTIME) to the selected element.
        /// </summary>
        /// <param name="line"></param>
        void TagLineString(LineElement line)
        {
            Tags tagging = new Tags(microstationApplication, MethodName);
            tagging.TagElement(line);
        }

        /// <summary>
        /// Draws a line string through the points passed in.  A matching level is used to put the element on and it's drawmode is Normal.
        /// </summary>
        /// <param name="points"></param>
        /// <param name="levelName"></param>
        /// <returns></returns>
        public LineElement DrawLineString(List<Point3d> points, string levelName)
        {
            return DrawLineString(points, levelName, MsdDrawingMode.msdDrawingModeNormal);
        }

        /// <summary>
        /// Draws a line string through the points passed in.  A matching level is used to put the element on and it's drawmode is based on options
        /// (normal, temporary, background).
        /// </summary>
        /// <param name="points"></param>
        /// <param name="levelName"></param>
        /// <param name="drawMode"></param>
        /// <returns></returns>
        public LineElement DrawLineString(List<Point3d> points, string levelName, MsdDrawingMode drawMode)
        {
            try
            {
                // The points are copied into an array in list order. A null list throws and makes
                // the method return null.
                LineElement line = microstationApplication.CreateLineElement1(null, points.ToArray());
                // Temporary mode returns the bare element with no level, no display and no model
                // change.
                if (drawMode == MsdDrawingMode.msdDrawingModeTemporary)
                {
                    return line;
                }
                // The draw mode is applied before the level is set, so the displayed graphics may
                // use the previous level.
                line.Redraw(drawMode);
                line.Level = DrawingLevels.LevelFromName(microstationApplication, levelName);
                // Background mode still adds the element to the model here, unlike the cell
                // routines.
                microstationApplication.ActiveModelReference.AddElement(line);
                TagLineString(line);
                line.Rewrite();

                return line;
            }
            catch (Exception ex) { AppCommon.LogEx(ex); }

            return null;
        }

        #region Constructor
        public LineStrings(Application microstationApplication)
        {
            this.microstationApplication = microstationApplication;
        }
        #endregion
    }
}
