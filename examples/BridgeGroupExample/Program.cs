/*
 * Records the path given on the command line under the registry key that TestForMicroStation and
 * OpenMicroStation are handed, then writes a project file and an empty design file in a temp
 * folder and prints what RunMicroStation returns for that project. It then builds an Application
 * with the levels, font and Method tag set that the drawing routines look up by name. Next it
 * draws a line, a line string, underlined text, a cell and a Lines line. Last it prints each
 * stored element's vertices or box, its level and its Name tag. It returns 1 when no path is
 * given, 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bentley.Interop.MicroStationDGN;
using BridgeGroup;
using Microsoft.Win32;

namespace BridgeGroupExample
{
    /// <summary>
    /// Starts the MicroStation stand-in on a project's design file, then draws through BridgeGroup
    /// on a stand-in Application and prints what the model holds.
    /// </summary>
    class Program
    {
        const string MicroStationKey = "HKEY_CURRENT_USER\\Software\\BridgeGroupExample\\MicroStation";
        const string OpenRoadsKey = "HKEY_CURRENT_USER\\Software\\BridgeGroupExample\\OpenRoads";

        /// <summary>
        /// new Point3d() zeroes every field, so Z stays 0 and all drawing stays in the XY plane.
        /// </summary>
        static Point3d P(double x, double y)
        {
            Point3d p = new Point3d();
            p.X = x;
            p.Y = y;
            return p;
        }

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: BridgeGroupExample.exe PATH_OF_USTATION");
                return 1;
            }
            // GetFullPath resolves a relative argument against the current directory before it is
            // stored.
            Registry.SetValue(MicroStationKey, "ApplicationPath", Path.GetFullPath(args[0]));
            Console.WriteLine("MicroStation found: " + new TestForMicroStation(MicroStationKey, OpenRoadsKey).FoundMicroStation());

            string folder = Path.Combine(Path.GetTempPath(), "BridgeGroupExample");
            // CreateDirectory does nothing when the folder exists, and WriteAllText overwrites, so
            // each run starts from the same files.
            Directory.CreateDirectory(folder);
            string project = Path.Combine(folder, "Bridge.prj");
            File.WriteAllText(project, "Bridge");
            File.WriteAllText(Path.Combine(folder, "Bridge.dgn"), "");
            Console.WriteLine("RunMicroStation: " + new OpenMicroStation(MicroStationKey, OpenRoadsKey, project, true).RunMicroStation());

            DrawRoutines.StartBGLogger();
            Console.WriteLine("log: " + DrawRoutines.AssemblyPath() + "\\BridgeGroup.Log");

            Application app = new Application();
            // The design file's Levels and Fonts indexers throw on unknown names, so Dims, Text
            // and the font must be added before any routine asks for them.
            app.ActiveDesignFile.Levels.Add("Dims");
            app.ActiveDesignFile.Levels.Add("Text");
            app.ActiveDesignFile.Fonts.Add("Arial Black");
            new Tags(app, "").AddTagDefinition(app.ActiveDesignFile.TagSets.Add("Method"));
            string cellLibrary = Path.Combine(folder, "cells.txt");
            // The cell library is read one cell name a line, so Arrow is the only cell DrawCell
            // can place.
            File.WriteAllText(cellLibrary, "Arrow\n");

            DrawRoutines.DrawLine(app, "Example.Line", P(0, 0), P(20, 0), MsdDrawingMode.msdDrawingModeNormal, "Dims");
            DrawRoutines.DrawLineString(app, "Example.LineString", new List<Point3d> { P(0, 2), P(10, 4), P(20, 2) },
                MsdDrawingMode.msdDrawingModeNormal, "Dims");
            DrawRoutines.DrawTextUnderline(app, "Example.Text", "SPAN 1", P(10, 6), MsdDrawingMode.msdDrawingModeNormal,
                MsdTextJustification.msdTextJustificationCenterCenter, true, 1.0, 0.0, "Arial Black", "Text", 1.0, 0.25);
            // A quarter turn at scale 2, placed at (20, 0).
            DrawRoutines.DrawCell(app, "Example.Cell", cellLibrary, "Arrow", Math.PI / 2, 2.0, P(20, 0), MsdDrawingMode.msdDrawingModeNormal);
            Lines lines = new Lines(app);
            lines.MethodName = "Example.Lines";
            lines.DrawLine(P(0, -2), P(20, -2), "Dims");

            // Elements come back in the order they were stored; the underlined text stores its
            // underline as a separate line element right after the text.
            foreach (Element element in app.ActiveModelReference.Elements)
            {
                string geometry;
                // Lines and line strings print their vertices; text and cells print their Range
                // box instead, which for a cell also takes in its origin.
                if (element is LineElement)
                {
                    geometry = "points";
                    foreach (Point3d p in ((LineElement)element).GetVertices())
                    {
                        geometry += " (" + p.X + ", " + p.Y + ")";
                    }
                }
                else
                {
                    Range3d r = element.Range;
                    geometry = "box (" + r.Low.X + ", " + r.Low.Y + ") to (" + r.High.X + ", " + r.High.Y + ")";
                }
                string tag;
                // TryGetValue leaves tag null when the element has no Name tag, and the
                // concatenation then prints nothing after "tag".
                element.Tags.TryGetValue("Name", out tag);
                Console.WriteLine(element.GetType().Name + " on " + element.Level.Name + ", " + geometry + ", tag " + tag);
            }
            return 0;
        }
    }
}
