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
                // Temporary mode only displays the element, with no level and no model change.
                if (drawMode == MsdDrawingMode.msdDrawingModeTemporary)
                {
                    line.Redraw(drawMode);
                    return line;
                }
                // The level is set before the element is displayed, so its graphics use that level.
                line.Level = DrawingLevels.LevelFromName(microstationApplication, levelName);
                line.Redraw(drawMode);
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
