/*
 * Creates MicroStation text nodes by first setting the session's active text style, which stays
 * changed after each call. Each public method sets the style, builds a node at the point and
 * rotates it about the Z axis through that point. DrawTemporaryText only shows the node on screen.
 * DrawText adds it to the active model and tags it with MethodName, so MethodName should be set
 * before drawing. DrawTextUnderLine also draws a line under it.
 */
using Bentley.Interop.MicroStationDGN;
using System;

namespace BridgeGroup
{
    public class Text
    {
        public string MethodName { get; set; }
        private Application microstation { get; set; }
        /// <summary>
        /// Any lookup failure falls back to "Arial Black"; if that lookup also throws, the
        /// exception reaches the caller.
        /// </summary>
        private Font GetTextFont(string fontname)
        {
            try
            {
                return microstation.ActiveDesignFile.Fonts[fontname];
            }
            catch
            {
                return microstation.ActiveDesignFile.Fonts["Arial Black"];
            }
        }
        private void TagLine(TextElement text)
        {
            Tags tags = new Tags(microstation, MethodName);
            tags.TagElement(text);
        }
        public TextNodeElement DrawTemporaryText(string s, Point3d point, MsdTextJustification justification, 
            double txtsize, double angle, string fontname, string levelName)
        {
            // ByLevelColor makes the text take the color of the level it is placed on.
            microstation.ActiveSettings.TextStyle.Color = microstation.ByLevelColor();
            microstation.ActiveSettings.TextStyle.Height = txtsize;
            microstation.ActiveSettings.TextStyle.Width = txtsize;
            microstation.ActiveSettings.TextStyle.Justification = justification;

            microstation.ActiveSettings.TextStyle.Font = GetTextFont(fontname);
            TextNodeElement t = microstation.CreateTextNodeElement1(null, ref point, microstation.Matrix3dIdentity());
            t.AddTextLine(s);
            t.Level = DrawingLevels.LevelFromName(microstation, levelName);
            // Rotates by angle about the Z axis while keeping point fixed, so the justification
            // point stays where it was given.
            t.Transform(microstation.Transform3dFromMatrix3dAndFixedPoint3d(
                microstation.Matrix3dFromVectorAndRotationAngle(microstation.Point3dFromXYZ(0, 0, 1.0), angle), point));
            // Temporary mode only displays the node. It is never added to the model, so the
            // returned element is not saved in the file.
            t.Redraw(MsdDrawingMode.msdDrawingModeTemporary);

            return t;
        }
        public TextNodeElement DrawTextUnderLine(string s, Point3d point, MsdTextJustification justification, 
            double txtsize, double angle, string fontname, string levelName, double gap)
        {
            // If DrawText fails it returns null. DrawUnderline then throws on Range and prints the
            // error, and null is returned.
            TextNodeElement t = DrawText(s, point, justification, txtsize, angle, fontname, levelName);
            DrawUnderline(microstation, t, txtsize, levelName, gap);
            return t;
        }
        public TextNodeElement DrawText(string s, Point3d point, MsdTextJustification justification, 
            double txtsize, double angle, string fontname, string levelName)
        {
            try
            {
               microstation.ActiveSettings.TextStyle.Color = microstation.ByLevelColor();
                microstation.ActiveSettings.TextStyle.Height = txtsize;
                microstation.ActiveSettings.TextStyle.Width = txtsize;
                microstation.ActiveSettings.TextStyle.Justification = justification;
                
                microstation.ActiveSettings.TextStyle.Font = GetTextFont(fontname);
                TextNodeElement t = microstation.CreateTextNodeElement1(null, ref point, microstation.Matrix3dIdentity());
                t.AddTextLine(s);
                t.Level = DrawingLevels.LevelFromName(microstation, levelName);
                t.Transform(microstation.Transform3dFromMatrix3dAndFixedPoint3d(
                    microstation.Matrix3dFromVectorAndRotationAngle(microstation.Point3dFromXYZ(0, 0, 1.0), angle), point));
                t.Redraw(MsdDrawingMode.msdDrawingModeNormal);
                // The element is added before tagging, and Rewrite then writes the tagged element
                // back into the model.
                microstation.ActiveModelReference.AddElement(t);
                TagLine(t);
                t.Rewrite();

                return t;
            }
            catch (System.Exception ex)
            {
                // Errors are only printed to the console, and the method returns null.
                System.Console.WriteLine("EXCEPTION - DRAW TEXT: " + ex.Message);
            }
            return null;
        }
        private void DrawUnderline(Application oMSApp, TextNodeElement oText, double txtSize, string level, double gap)
        {
            try
            {
                // The line sits gap below the text's lower range corner and reaches a quarter text
                // size past each side. For example, with txtSize 2, gap 0.5, low (10,5) and high X
                // 30, it runs from (9.5,4.5) to (30.5,4.5).
                Point3d origin = oText.Range.Low;
                origin.X -= 0.25 * txtSize;
                origin.Y -= gap;

                // endPt keeps origin's Y and Z, so only X changes and the line is horizontal.
                Point3d endPt = origin;
                endPt.X = oText.Range.High.X;
                endPt.X += 0.25 * txtSize;

                Lines mylines = new Lines(microstation);
                mylines.MethodName = MethodName;
                mylines.DrawLine(origin, endPt, level);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("EXCEPTION - DRAW TEXT LINE: " + ex.Message);
            }
        }
        /// <summary>
        /// This overload reuses whatever color and font the active style already has. It always
        /// right-center justifies the text, sets no level or rotation and adds no tags.
        /// </summary>
        private void DrawText(string label, double textsize, Point3d point)
        {
            microstation.ActiveSettings.TextStyle.Height = textsize;
            microstation.ActiveSettings.TextStyle.Width = textsize;
            microstation.ActiveSettings.TextStyle.Justification
                = MsdTextJustification.msdTextJustificationRightCenter;
            TextNodeElement t = microstation.CreateTextNodeElement1(null, ref point, microstation.Matrix3dIdentity());
            t.AddTextLine(label);
            t.Redraw(MsdDrawingMode.msdDrawingModeNormal);
            microstation.ActiveModelReference.AddElement(t);
            t.Rewrite();
        }
        public Text(Application microstation)
        {
            this.microstation = microstation;
        }

    }
}
