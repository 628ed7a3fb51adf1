using System;
using System.Collections.Generic;
using System.Linq;
using Bentley.Interop.MicroStationDGN;
using System.IO;
using System.Reflection;

namespace BridgeGroup
{
    /// <summary>
    /// Static drawing entry points that take the application and tag name on each call.
    /// </summary>
    public static class DrawRoutines
    {
        /// <summary>
        /// Set by StartBGLogger and shared by everything in the process.
        /// </summary>
        public static AppLogger appLog;

        /// <summary>
        /// Identifies the location of the BridgeGroup Program files based on the executable path.
        /// </summary>
        /// <returns></returns>
        public static string AssemblyPath()
        {
            try
            {
                string path = Assembly.GetExecutingAssembly().GetName().CodeBase;
                int n = path.ToLower().IndexOf("file:///");

                if (n >= 0)
                {
                    path = path.Substring(n + "file:///".Length, path.Length - (n + "file:///".Length));
                }

                return Path.GetDirectoryName(path);
            }
            catch(Exception ex) { AppCommon.LogEx(ex); }
            // An empty return makes the log path the relative "\BridgeGroup.Log".
            return string.Empty;
        }

        /// <summary>
        /// Starts the Logger.
        /// </summary>
        public static void StartBGLogger()
        {
            // Each call replaces the logger and adds another Trace listener. Earlier listeners
            // stay registered.
            appLog = new AppLogger(AssemblyPath() + "\\BridgeGroup.Log", "**** BRIDGE GROUP LOGGER. ****");
        }



        /// <summary>
        /// Draws a line string through the points passed in.  A matching level is used to put the element on and it's drawmode is based on options
        /// (normal, temporary, background).
        /// </summary>
        /// <param name="points"></param>
        /// <param name="levelName"></param>
        /// <param name="drawmode"></param>
        /// <returns></returns>
        public static LineElement DrawLineString(Application oMSApp, string methodName, List<Point3d> points,
            MsdDrawingMode drawmode, string levelName)
        {
            return DrawLineString(oMSApp, methodName, points, drawmode, levelName, false);
        }

        /// <summary>
        /// Draws a line string through the points passed in.  A matching level is used to put the element on and it's drawmode is based on options
        /// (normal, temporary, background).
        /// </summary>
        /// <param name="points"></param>
        /// <param name="levelName"></param>
        /// <param name="drawmode"></param>
        /// <returns></returns>
        public static LineElement DrawLineString(Application oMSApp, string methodName, List<Point3d> points,
            MsdDrawingMode drawmode, string levelName, bool isTemporary)
        {
            try
            {
                LineElement line = oMSApp.CreateLineElement1(null, points.ToArray());
                // Temporary lines are created but not displayed or stored.
                if (isTemporary == true) { return line; }
                // An unknown level name is ignored, and the line keeps the active level. The level
                // is set before the line is displayed, so its graphics use that level.
                try
                {
                    line.Level = oMSApp.ActiveDesignFile.Levels[levelName];
                }
                catch { }
                line.Redraw(drawmode);
                if (drawmode == MsdDrawingMode.msdDrawingModeNormal)
                {
                    oMSApp.ActiveModelReference.AddElement(line);
                    // An empty methodName skips tagging. A null methodName throws, and the method
                    // returns null.
                    if (methodName.Length > 0)
                    {
                        Tags tagging = new Tags(oMSApp, methodName);
                        tagging.TagElement(line);
                    }
                    // Rewrite runs after tagging so the tag changes are stored with the element.
                    line.Rewrite();
                }

                return line;
            }
            catch (Exception ex) { AppCommon.LogEx(ex); }

            return null;
        }

        /// <summary>
        /// Draws a line by dimension parameters container class.
        /// </summary>
        /// <param name="oMSApp"></param>
        /// <param name="methodName"></param>
        /// <param name="dp"></param>
        /// <returns></returns>
        public static LineElement DrawLine(Application oMSApp, string methodName, DimensionParameters dp)
        {
            // Always non-temporary, so a dp.DrawMode of normal adds the line to the model.
            return DrawLine(oMSApp, methodName, dp.StartPoint, dp.EndPoint, dp.DrawMode, dp.Level, false);
        }

        /// <summary>
        /// Draws a line by dimension parameters container class.
        /// </summary>
        /// <param name="oMSApp"></param>
        /// <param name="methodName"></param>
        /// <param name="dp"></param>
        /// <param name="isTemporary"></param>
        /// <returns></returns>
        public static LineElement DrawLine(Application oMSApp, string methodName, DimensionParameters dp, bool isTemporary)
        {
            return DrawLine(oMSApp, methodName, dp.StartPoint, dp.EndPoint, dp.DrawMode, dp.Level, isTemporary);
        }

        /// <summary>
        /// Draws a line by what two points are passed in.  A matching level is used to put the element on and it's drawmode is based on options
        /// (normal, temporary, background).
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="ep"></param>
        /// <param name="glevel"></param>
        /// <param name="drawMode"></param>
        /// <returns></returns>
        public static LineElement DrawLine(Application oMSApp, string methodName, Point3d sp, Point3d ep, MsdDrawingMode drawMode, string glevel)
        {
            return DrawLine(oMSApp, methodName, sp, ep, drawMode, glevel, false);
        }

        /// <summary>
        /// Draws a line by what two points are passed in.  A matching level is used to put the element on and it's drawmode is based on options
        /// (normal, temporary, background).
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="ep"></param>
        /// <param name="glevel"></param>
        /// <param name="drawMode"></param>
        /// <returns></returns>
        public static LineElement DrawLine(Application oMSApp, string methodName, Point3d sp, Point3d ep, 
            MsdDrawingMode drawMode, string glevel, bool isTemporary)
        {
            try
            {
                LineElement line = oMSApp.CreateLineElement2(null, sp, ep);
                // Returns before the level is set, so temporary lines keep the active level.
                if (isTemporary == true) { return line; }
                try
                {
                    line.Level = oMSApp.ActiveDesignFile.Levels[glevel];
                }
                catch { }
                line.Redraw(drawMode);
                if (drawMode == MsdDrawingMode.msdDrawingModeNormal)
                {
                    oMSApp.ActiveModelReference.AddElement(line);
                    // The Tags object is built even when no tag will be written.
                    Tags tagging = new Tags(oMSApp, methodName);
                    if (methodName.Length > 0)
                    {
                        tagging.TagElement(line);
                    }
                    line.Rewrite();
                }

                return line;
            }
            catch (Exception ex) { AppCommon.LogEx(ex); }

            return null;
        }

        /// <summary>
        /// Draws a simple horizontal text element with a routine applied underline based on parameters passed in.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="textParameters"></param>
        /// <returns></returns>
        public static TextElement DrawTextUnderline(Application oMSApp, string methodName, string s, TextParameters textParameters)
        {
            // Expands every TextParameters field into the full overload.
            return DrawTextUnderline(oMSApp, methodName, s, textParameters.Origin, textParameters.DrawMode,
                textParameters.Justification, textParameters.IsUnderlined, textParameters.Size, textParameters.Rotation, textParameters.Font,
                textParameters.Level, textParameters.Scale, textParameters.Gap, false);
        }

        /// <summary>
        /// Draws a simple horizontal text element with a routine applied underline based on parameters passed in.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="textParameters"></param>
        /// <param name="isTemporary"></param>
        /// <returns></returns>
        public static TextElement DrawTextUnderline(Application oMSApp, string methodName, string s, TextParameters textParameters, bool isTemporary)
        {
            return DrawTextUnderline(oMSApp, methodName, s, textParameters.Origin, textParameters.DrawMode,
                textParameters.Justification, textParameters.IsUnderlined, textParameters.Size, textParameters.Rotation, textParameters.Font,
                textParameters.Level, textParameters.Scale, textParameters.Gap, isTemporary);
        }

        /// <summary>
        /// Draws a simple horizontal text element with a routine applied underline based on parameters passed in.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="point"></param>
        /// <param name="drawMode"></param>
        /// <param name="just"></param>
        /// <param name="underline"></param>
        /// <param name="txtsize"></param>
        /// <param name="tRotation"></param>
        /// <param name="textFont"></param>
        /// <param name="gLevel"></param>
        /// <param name="gScale"></param>
        /// <param name="gap"></param>
        /// <returns></returns>
        public static TextElement DrawTextUnderline(Application oMSApp, string methodName, string s, Point3d point, MsdDrawingMode drawMode, 
            MsdTextJustification just, bool underline, double txtsize, double tRotation, string textFont,
            string gLevel, double gScale, double gap)
        {
            return DrawTextUnderline(oMSApp, methodName, s, point, drawMode, just, underline, txtsize, tRotation, textFont, gLevel, gScale, gap, false);
        }

        /// <summary>
        /// Draws a text element.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="point"></param>
        /// <param name="drawMode"></param>
        /// <param name="just"></param>
        /// <param name="txtsize"></param>
        /// <param name="tRotation"></param>
        /// <param name="textFont"></param>
        /// <param name="gLevel"></param>
        /// <param name="gScale"></param>
        /// <returns></returns>
        public static TextElement DrawText(Application oMSApp, string methodName, string s, Point3d point, MsdDrawingMode drawMode, 
            MsdTextJustification just, double txtsize, double tRotation, string textFont,
            string gLevel, double gScale)
        {
            // Underline off and gap 0, so this draws only the text.
            return DrawTextUnderline(oMSApp, methodName, s, point, drawMode, just, false, txtsize, 
                tRotation, textFont, gLevel, gScale, 0.0, false);
        }

        /// <summary>
        /// Draws a simple horizontal text element with a routine applied underline based on parameters passed in.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="point"></param>
        /// <param name="drawMode"></param>
        /// <param name="just"></param>
        /// <param name="underline"></param>
        /// <param name="txtsize"></param>
        /// <param name="tRotation"></param>
        /// <param name="textFont"></param>
        /// <param name="gLevel"></param>
        /// <param name="gScale"></param>
        /// <param name="gap"></param>
        /// <returns></returns>
        public static TextElement DrawTextUnderline(Application oMSApp, string methodName, string s, Point3d point, MsdDrawingMode drawMode,
             MsdTextJustification just, bool underline, double txtsize, double tRotation, string textFont,
            string gLevel, double gScale, double gap, bool isTemporary)
        {
            try
            {
                TextElement t = oMSApp.CreateTextElement1(null, s, point, oMSApp.Matrix3dIdentity());
                // Height and width share one size, so the text keeps square proportions before
                // gScale is applied.
                t.TextStyle.Height = txtsize;
                t.TextStyle.Width = txtsize;
                t.TextStyle.Justification = just;
                try
                {
                    // An unknown font falls back to "Arial Black". If that font is missing too,
                    // the whole call returns null.
                    t.TextStyle.Font = oMSApp.ActiveDesignFile.Fonts[textFont];
                }
                catch
                {
                    t.TextStyle.Font = oMSApp.ActiveDesignFile.Fonts["Arial Black"];
                }
                try
                {
                    t.Level = oMSApp.ActiveDesignFile.Levels[gLevel];
                }
                catch { }
                // Scale is applied before rotation, both about the insertion point. A gScale of 0
                // collapses the text.
                t.Transform(oMSApp.Transform3dFromMatrix3dAndFixedPoint3d(oMSApp.Matrix3dFromScale(gScale), point));
                // Rotations within 1e-5 radians of zero are skipped as too small to matter.
                if (tRotation < -0.00001 || tRotation > 0.00001)
                {
                    t.Transform(oMSApp.Transform3dFromMatrix3dAndFixedPoint3d(oMSApp.Matrix3dFromVectorAndRotationAngle(oMSApp.Point3dFromXYZ(0, 0, 1), tRotation), point));
                }
                t.Redraw(drawMode);
                // Only normal-mode, non-temporary text is stored and tagged.
                if (drawMode == MsdDrawingMode.msdDrawingModeNormal && isTemporary == false)
                {
                    oMSApp.ActiveModelReference.AddElement(t);
                    if (methodName.Length > 0)
                    {
                        Tags tagging = new Tags(oMSApp, methodName);
                        tagging.TagElement(t);
                    }
                    t.Rewrite();
                }
                // The underline takes the text's draw mode and temporary flag, so it is stored only
                // with stored text. It reads the boundary after the transforms.
                if (underline == true)
                {
                    DrawUnderline(oMSApp, t, txtsize, gLevel, gap, drawMode, isTemporary);
                }

                return t;
            }
            catch (Exception ex) { AppCommon.LogEx(ex); }
            return null;
        }

        /// <summary>
        /// Draws the underline of a text element bounds.
        /// </summary>
        /// <param name="oMSApp"></param>
        /// <param name="oText"></param>
        /// <param name="txtSize"></param>
        /// <param name="gLevel"></param>
        /// <param name="gap"></param>
        /// <param name="drawMode"></param>
        /// <param name="isTemporary"></param>
        private static void DrawUnderline(Application oMSApp, TextElement oText, double txtSize, string gLevel, double gap,
            MsdDrawingMode drawMode, bool isTemporary)
        {
            try
            {
                // The line starts at the bottom-left corner of the boundary, moved a quarter of
                // the text size to the left and down by the gap. For example, size 4 and gap 1
                // from (10,5) gives (9,4).
                Point3d sp = oText.Boundary.Low;
                sp.X -= txtSize / 4.0;
                sp.Y -= gap;
                Point3d ep = sp;
                // The end point keeps the start's Y and Z and extends a quarter size past the
                // right edge, so the line overhangs both ends equally.
                ep.X = oText.Boundary.High.X;
                ep.X += txtSize / 4.0;
                // Uses a fixed tag name, so underlines are tagged separately from the text.
                DrawRoutines.DrawLine(oMSApp, "BridgeGroup.DrawRoutines.DrawUnderline", sp, ep, drawMode, gLevel, isTemporary);
            }
            catch (Exception ex) { AppCommon.LogEx(ex); }
        }

        /// <summary>
        /// Draws a cell by dimension parameters container class.
        /// </summary>
        /// <param name="oMSApp"></param>
        /// <param name="methodName"></param>
        /// <param name="sLib"></param>
        /// <param name="dp"></param>
        /// <returns></returns>
        public static CellElement DrawCell(Application oMSApp, string methodName, string sLib, DimensionParameters dp)
        {
            // Places the terminator cell at StartPoint, using the terminator scale and the dp
            // angle.
            return DrawCell(oMSApp, methodName, sLib, dp.Terminator, dp.Angle, dp.TerminatorScale, dp.StartPoint, dp.DrawMode, false);
        }

        /// <summary>
        /// Creates and inserts a cell element at origin with size skale, and angle in radians.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="ang"></param>
        /// <param name="skale"></param>
        /// <param name="cellName"></param>
        /// <returns></returns>
        public static CellElement DrawCell(Application oMSApp, string methodName, string sLib,
            string cellName, double ang, double skale, Point3d point, MsdDrawingMode drawMode)
        {
            return DrawCell(oMSApp, methodName, sLib, cellName, ang, skale, point, drawMode, false);
        }

        /// <summary>
        /// Checks for existence and then attaches an items library.
        /// </summary>
        /// <param name="oMSApp"></param>
        /// <param name="sLib"></param>
        /// <returns></returns>
        static bool AttachProgramCellLibrary(Application oMSApp, string sLib)
        {
            try
            {
                if (File.Exists(sLib))
                {
                    // The library is attached again on every DrawCell call.
                    oMSApp.AttachCellLibrary(sLib);
                    return true;
                }
            }
            catch (Exception ex) { AppCommon.LogEx(ex); }
            return false;
        }

        /// <summary>
        /// Creates and inserts a cell element at origin with size skale (ie. 1.0 is normal sized element) and angle in radians based on MsdDrawingMode
        /// (normal, temporary, background).
        /// </summary>
        /// <param name="point"></param>
        /// <param name="ang"></param>
        /// <param name="skale"></param>
        /// <param name="cellName"></param>
        /// <param name="drawMode"></param>
        /// <returns></returns>
        public static CellElement DrawCell(Application oMSApp, string methodName, string sLib,
            string cellName, double ang, double skale, Point3d point, MsdDrawingMode drawMode, bool isTemp)
        {
            try
            {
                // If the library file is missing, no cell is made and null is returned.
                if (AttachProgramCellLibrary(oMSApp, sLib))
                {
                    CellElement cell = oMSApp.CreateCellElement3(cellName, point, false);
                    cell.Transform(oMSApp.Transform3dFromMatrix3dAndFixedPoint3d(oMSApp.Matrix3dFromVectorAndRotationAngle(oMSApp.Point3dFromXYZ(0, 0, 1), ang), point));
                    cell.Transform(oMSApp.Transform3dFromMatrix3dAndFixedPoint3d(oMSApp.Matrix3dFromScale(skale), point));
                    // The cell is displayed in every mode, including temporary, before the
                    // decision to store it.
                    cell.Redraw(drawMode);
                    if (isTemp == false && drawMode == MsdDrawingMode.msdDrawingModeNormal)
                    {
                        oMSApp.ActiveModelReference.AddElement(cell);
                        if (methodName.Length > 0)
                        {
                            Tags tagging = new Tags(oMSApp, methodName);
                            tagging.TagElement(cell);
                        }
                        cell.Rewrite();
                    }
                    return cell;
                }
            }
            catch (Exception ex) { AppCommon.LogEx(ex); }

            return null;
        }

        /// <summary>
        /// Draws a cell by combining existing elements selected in design file.
        /// </summary>
        /// <param name="oMSApp"></param>
        /// <param name="name"></param>
        /// <param name="elements"></param>
        /// <param name="origin"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static CellElement DrawCell1(Application oMSApp, string name, Element[] elements, Point3d origin, string level)
        {
            try
            {
                // The level is changed on every non-text element. Text keeps its own level.
                foreach (Element element in elements)
                {
                    if (!element.IsTextElement())
                    {
                        element.Level = oMSApp.ActiveDesignFile.Levels[level];
                    }
                }
            }
            catch { }
            // A bad level name is silently skipped, and elements may be partly relevelled when it
            // fails.
            try
            {
                // The elements are combined by reference around the origin. This overload adds the
                // cell before redrawing it.
                CellElement cell = oMSApp.CreateCellElement1(name, ref elements, origin);
                oMSApp.ActiveModelReference.AddElement(cell);
                cell.Redraw();
                cell.Rewrite();
                return cell;
            }
            catch (Exception ex) { AppCommon.LogEx(ex); }
            return null;
        }

    }
}
