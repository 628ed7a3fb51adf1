using System;
using Bentley.Interop.MicroStationDGN;

namespace BridgeGroup
{
    /// <summary>
    /// A group of Line functionality that pertains to lines and their creation, etc.
    /// </summary>
    public class Lines
    {
        /// <summary>
        /// Name written into element tags by TagLine.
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
        void TagLine(LineElement line)
        {
            Tags tagging = new Tags(microstationApplication, MethodName);
            tagging.TagElement(line);
        }

        /// <summary>
        /// Draws a temporary line element to use as a reference for what eventually will be used or put permanently into the file.
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        public LineElement DrawTemporaryLine(Point3d startPoint, Point3d endPoint)
        {
            // Uses the name of the currently active level, so the line follows whatever level the
            // user has active.
            return DrawTemporaryLine(startPoint, endPoint, microstationApplication.ActiveSettings.Level.Name);
        }

        /// <summary>
        /// Draws a temporary line element to use as a reference for what eventually will be used or put permanently into the file.
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        public LineElement DrawTemporaryLine(Point3d startPoint, Point3d endPoint, string levelName)
        {
            //  First we create a basic Line Element using just its start and end-points.
            LineElement line = microstationApplication.CreateLineElement2(null, startPoint, endPoint);
            // An unknown level name falls back to the "Default" level through LevelFromName.
            line.Level = DrawingLevels.LevelFromName(microstationApplication, levelName);

            // The line is shown only as temporary graphics. It is never added to the model, so the
            // file is not changed.
            line.Redraw(MsdDrawingMode.msdDrawingModeTemporary);

            return line;
        }

        /// <summary>
        /// Draws a line by what two points are passed in.  A matching level is used to put the element on and it's drawmode is Normal.
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="levelName"></param>
        /// <returns></returns>
        public LineElement DrawLine(Point3d startPoint, Point3d endPoint, string levelName)
        {
            // Any failure is logged and null is returned, so callers must check for null.
            try
            {
                //  First we create a basic Line Element using just its start and end-points.
                LineElement line = microstationApplication.CreateLineElement2(null, startPoint, endPoint);
                line.Level = DrawingLevels.LevelFromName(microstationApplication, levelName);

                // Draw, add, then rewrite. The rewrite stores the element after it has been added
                // to the active model.
                line.Redraw();
                microstationApplication.ActiveModelReference.AddElement(line);
                TagLine(line);
                line.Rewrite();

                return line;
            }
            catch (Exception ex) { AppCommon.LogEx(ex); }

            return null;
        }

        #region Constructor
        public Lines(Application microstationApplication)
        {
            this.microstationApplication = microstationApplication;
        }
        #endregion

    }

}
