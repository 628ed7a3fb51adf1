/*
 * Each test builds a fresh Application through NewApp, draws through a BridgeGroup routine or
 * class, and reads back the model's stored elements with their levels, vertices, boxes, drawn
 * modes and Name tags. Together the cases pin down which calls store an element and which only
 * show or preview one. They also cover how unknown levels, fonts, cells and libraries fall back or
 * yield null, and how text and cells are scaled and turned about their insertion point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bentley.Interop.MicroStationDGN;
using BridgeGroup;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Draws through BridgeGroup on the stand-in Application and reads its model back.
    /// </summary>
    public class BridgeGroupDrawingTests
    {
        const MsdDrawingMode Normal = MsdDrawingMode.msdDrawingModeNormal;
        const MsdDrawingMode Temporary = MsdDrawingMode.msdDrawingModeTemporary;
        const MsdTextJustification LeftBottom = MsdTextJustification.msdTextJustificationLeftBottom;

        /// <summary>
        /// Dims and both fonts must exist before drawing because the Levels and Fonts indexers
        /// throw on unknown names; false leaves out the Method tag set so a test can show that
        /// elements then get no tags.
        /// </summary>
        static Application NewApp(bool withMethodTagSet)
        {
            Application app = new Application();
            app.ActiveDesignFile.Levels.Add("Dims");
            app.ActiveDesignFile.Fonts.Add("Arial Black");
            app.ActiveDesignFile.Fonts.Add("Romans");
            if (withMethodTagSet)
            {
                new Tags(app, "").AddTagDefinition(app.ActiveDesignFile.TagSets.Add("Method"));
            }
            return app;
        }

        static Point3d P(double x, double y)
        {
            Point3d p = new Point3d();
            p.X = x;
            p.Y = y;
            return p;
        }

        static IList<Element> Model(Application app)
        {
            return app.ActiveModelReference.Elements;
        }

        /// <summary>
        /// Returns null when the element has no Name tag, as TryGetValue leaves the out value at
        /// its default.
        /// </summary>
        static string Tag(Element element)
        {
            string value;
            element.Tags.TryGetValue("Name", out value);
            return value;
        }

        /// <summary>
        /// xy holds x, y pairs, so six numbers expect three vertices; values are compared to 10
        /// decimal places so tiny sine and cosine rounding still compares equal.
        /// </summary>
        static void AssertPoints(LineElement line, params double[] xy)
        {
            Point3d[] points = line.GetVertices();
            Assert.Equal(xy.Length / 2, points.Length);
            for (int i = 0; i < points.Length; i++)
            {
                Assert.Equal(xy[2 * i], points[i].X, 10);
                Assert.Equal(xy[2 * i + 1], points[i].Y, 10);
            }
        }

        /// <summary>
        /// Rewrites the same temp file on every call with two cells, Arrow and Tick, one a line as
        /// AttachCellLibrary reads it.
        /// </summary>
        static string CellLibrary()
        {
            string path = Path.Combine(Path.GetTempPath(), "BridgeGroupCells.txt");
            File.WriteAllText(path, "Arrow\nTick\n");
            return path;
        }

        /// <summary>
        /// The first call is expected to return the very object the model stored, on Dims, with its
        /// two points, its Name tag and a Normal drawn mode.
        /// </summary>
        [Fact]
        public void DrawLineStoresATaggedLineOnItsLevel()
        {
            Application app = NewApp(true);
            LineElement line = DrawRoutines.DrawLine(app, "Test.Line", P(0, 0), P(3, 4), Normal, "Dims");
            Assert.Same(line, Model(app)[0]);
            Assert.Equal("Dims", line.Level.Name);
            AssertPoints(line, 0, 0, 3, 4);
            Assert.Equal("Test.Line", Tag(line));
            Assert.Equal(Normal, line.DrawnMode);

            // An unknown level leaves the line on the active level; an empty name tags nothing.
            app.ActiveSettings.Level = app.ActiveDesignFile.Levels["Dims"];
            DimensionParameters dp = new DimensionParameters();
            dp.StartPoint = P(1, 1);
            dp.EndPoint = P(2, 2);
            dp.Level = "Nope";
            line = DrawRoutines.DrawLine(app, "", dp);
            Assert.Equal("Dims", line.Level.Name);
            Assert.Empty(line.Tags);
            Assert.Equal(2, Model(app).Count);
            // A null method name, unlike the empty one above, is expected to draw nothing and
            // return null, so the count stays at two.
            Assert.Null(DrawRoutines.DrawLine(app, null, P(0, 0), P(1, 0), Normal, "Dims"));
        }

        /// <summary>
        /// Unlike DrawRoutines.DrawLine, Lines.DrawLine is expected to put a line with an unknown
        /// level on Default even while Dims is active, which is why Dims is made active first.
        /// </summary>
        [Fact]
        public void LinesDrawLineFallsBackToDefaultAndTagsWithItsMethodName()
        {
            Application app = NewApp(true);
            app.ActiveSettings.Level = app.ActiveDesignFile.Levels["Dims"];
            Lines lines = new Lines(app);
            lines.MethodName = "Test.Lines";
            LineElement line = lines.DrawLine(P(0, 0), P(5, 0), "Nope");
            Assert.Same(line, Model(app)[0]);
            Assert.Equal("Default", line.Level.Name);
            Assert.Equal("Test.Lines", Tag(line));
        }

        /// <summary>
        /// DrawTemporaryLine lands on Default with no level and on Dims when one is named. DrawLine
        /// with the trailing true returns a line never shown (DrawnMode null) on the active level
        /// despite Dims. Temporary mode shows the line on Dims. None of these is stored, so the
        /// model ends empty.
        /// </summary>
        [Fact]
        public void TemporaryLinesAreNotStored()
        {
            Application app = NewApp(true);
            Lines lines = new Lines(app);
            LineElement line = lines.DrawTemporaryLine(P(0, 0), P(1, 1));
            Assert.Equal(Temporary, line.DrawnMode);
            Assert.Equal("Default", line.Level.Name);
            Assert.Equal("Dims", lines.DrawTemporaryLine(P(0, 0), P(1, 1), "Dims").Level.Name);

            line = DrawRoutines.DrawLine(app, "Test.Line", P(0, 0), P(1, 1), Normal, "Dims", true);
            AssertPoints(line, 0, 0, 1, 1);
            Assert.Null(line.DrawnMode);
            Assert.Equal("Default", line.Level.Name);
            line = DrawRoutines.DrawLine(app, "Test.Line", P(0, 0), P(1, 1), Temporary, "Dims");
            Assert.Equal(Temporary, line.DrawnMode);
            Assert.Equal("Dims", line.Level.Name);
            Assert.Empty(Model(app));
        }

        /// <summary>
        /// Only the first DrawLineString and the LineStrings call with Nope store an element. Null
        /// points return null, the trailing true returns an unshown line, and Temporary mode shows
        /// without storing, hence a count of two.
        /// </summary>
        [Fact]
        public void LineStringsRunThroughTheirPoints()
        {
            Application app = NewApp(true);
            List<Point3d> points = new List<Point3d> { P(0, 0), P(5, 2), P(10, 0) };
            LineElement line = DrawRoutines.DrawLineString(app, "Test.LineString", points, Normal, "Dims");
            AssertPoints(line, 0, 0, 5, 2, 10, 0);
            Assert.Equal("Dims", line.Level.Name);
            Assert.Equal("Test.LineString", Tag(line));
            Assert.Null(DrawRoutines.DrawLineString(app, "Test.LineString", null, Normal, "Dims"));
            Assert.Null(DrawRoutines.DrawLineString(app, "Test.LineString", points, Normal, "Dims", true).DrawnMode);

            LineStrings lineStrings = new LineStrings(app);
            lineStrings.MethodName = "Test.LineStrings";
            line = lineStrings.DrawLineString(points, "Nope");
            Assert.Equal("Default", line.Level.Name);
            Assert.Equal("Test.LineStrings", Tag(line));
            Assert.Equal(Temporary, lineStrings.DrawLineString(points, "Dims", Temporary).DrawnMode);
            Assert.Null(lineStrings.DrawLineString(null, "Dims"));
            Assert.Equal(2, Model(app).Count);
        }

        /// <summary>
        /// With LeftBottom, size 2 and scale 1, "AB" is two characters of width 2, so its box runs
        /// from x 10 to 14 and up from y 5. The expected underline runs 0.5 past each end and 0.5
        /// below, from (9.5, 4.5) to (14.5, 4.5), tagged with the underline routine's own name
        /// rather than the caller's.
        /// </summary>
        [Fact]
        public void UnderlinedTextHasItsLineBelowTheBox()
        {
            Application app = NewApp(true);
            TextElement text = DrawRoutines.DrawTextUnderline(app, "Test.Text", "AB", P(10, 5), Normal, LeftBottom,
                true, 2.0, 0.0, "Romans", "Dims", 1.0, 0.5);
            Assert.Equal(2, Model(app).Count);
            Assert.Equal("Romans", text.TextStyle.Font.Name);
            Assert.Equal("Test.Text", Tag(text));
            Assert.Equal(14.0, text.Boundary.High.X, 10);
            LineElement underline = (LineElement)Model(app)[1];
            AssertPoints(underline, 9.5, 4.5, 14.5, 4.5);
            Assert.Equal("Dims", underline.Level.Name);
            Assert.Equal("BridgeGroup.DrawRoutines.DrawUnderline", Tag(underline));

            // Scaled, then turned a quarter turn, about the insertion point.
            text = DrawRoutines.DrawText(app, "Test.Text", "AB", P(0, 0), Normal, LeftBottom, 1.0, Math.PI / 2, "Romans", "Dims", 2.0);
            // Size 1 times scale 2 makes "AB" 4 wide and 2 high from (0, 0); a quarter turn sends
            // (4, 0) to (0, 4) and (0, 2) to (-2, 0), giving a low X of -2 and a high Y of 4.
            Assert.Equal(-2.0, text.Boundary.Low.X, 10);
            Assert.Equal(4.0, text.Boundary.High.Y, 10);

            // Neither temporary text nor a preview stores its underline.
            DrawRoutines.DrawTextUnderline(app, "Test.Text", "AB", P(0, 0), Normal, LeftBottom, true, 1.0, 0.0, "Romans", "Dims", 1.0, 0.5, true);
            DrawRoutines.DrawTextUnderline(app, "Test.Text", "AB", P(0, 0), Temporary, LeftBottom, true, 1.0, 0.0, "Romans", "Dims", 1.0, 0.5);
            // Three stored: the first text and its underline, plus the DrawText text.
            Assert.Equal(3, Model(app).Count);
        }

        /// <summary>
        /// An unknown font is expected to fall back to Arial Black when the design file has it; a
        /// fresh Application has no fonts at all, so both the routine and the Text class return
        /// null and store nothing.
        /// </summary>
        [Fact]
        public void TextFallsBackToArialBlackThenToNull()
        {
            Application app = NewApp(true);
            TextParameters parameters = new TextParameters();
            parameters.Font = "Nope";
            parameters.Size = 1.0;
            parameters.Scale = 1.0;
            Assert.Equal("Arial Black", DrawRoutines.DrawTextUnderline(app, "Test.Text", "A", parameters).TextStyle.Font.Name);

            app = new Application();
            Assert.Null(DrawRoutines.DrawTextUnderline(app, "Test.Text", "A", parameters, false));
            Assert.Null(new Text(app).DrawText("A", P(0, 0), LeftBottom, 1.0, 0.0, "Nope", "Default"));
            Assert.Empty(Model(app));
        }

        [Fact]
        public void TextClassDrawsNodesTaggedWithItsMethodName()
        {
            Application app = NewApp(true);
            Text text = new Text(app);
            text.MethodName = "Test.Node";
            // The unknown font falls back to Arial Black, and unlike the DrawRoutines version the
            // underline carries the class's MethodName; the box and underline trace as in the test
            // above.
            TextNodeElement node = text.DrawTextUnderLine("AB", P(10, 5), LeftBottom, 2.0, 0.0, "Nope", "Dims", 0.5);
            Assert.Same(node, Model(app)[0]);
            Assert.Equal("Dims", node.Level.Name);
            Assert.Equal("Arial Black", node.TextStyle.Font.Name);
            Assert.Equal("Test.Node", Tag(node));
            LineElement underline = (LineElement)Model(app)[1];
            AssertPoints(underline, 9.5, 4.5, 14.5, 4.5);
            Assert.Equal("Test.Node", Tag(underline));

            // Size 1 "AB" is 2 wide and 1 high; a quarter turn sends the corner (0, 1) to (-1, 0),
            // hence a low X of -1, and the temporary node leaves the count at two.
            node = text.DrawTemporaryText("AB", P(0, 0), LeftBottom, 1.0, Math.PI / 2, "Romans", "Dims");
            Assert.Equal(Temporary, node.DrawnMode);
            Assert.Equal(-1.0, node.Range.Low.X, 10);
            Assert.Equal(2, Model(app).Count);
        }

        /// <summary>
        /// A quarter turn at scale 2 gives RowX.X = 2 cos = 0 and RowY.X = 2 sin = 2, which the
        /// orientation checks read; the origin staying at (5, 5) shows the turn is about the
        /// insertion point.
        /// </summary>
        [Fact]
        public void CellsAreTurnedAndScaledAboutTheirOrigin()
        {
            Application app = NewApp(true);
            string library = CellLibrary();
            CellElement cell = DrawRoutines.DrawCell(app, "Test.Cell", library, "Arrow", Math.PI / 2, 2.0, P(5, 5), Normal);
            Assert.Same(cell, Model(app)[0]);
            Assert.Equal(5.0, cell.Origin.X, 10);
            Assert.Equal(5.0, cell.Origin.Y, 10);
            Assert.Equal(0.0, cell.Orientation.RowX.X, 10);
            Assert.Equal(2.0, cell.Orientation.RowY.X, 10);
            Assert.Equal("Test.Cell", Tag(cell));

            // A library path that does not exist and a cell the library lacks are both expected to
            // return null rather than throw; the Temporary Tick cell is shown but not stored,
            // leaving only the first cell.
            Assert.Null(DrawRoutines.DrawCell(app, "Test.Cell", library + ".missing", "Arrow", 0.0, 1.0, P(0, 0), Normal));
            Assert.Null(DrawRoutines.DrawCell(app, "Test.Cell", library, "Nope", 0.0, 1.0, P(0, 0), Normal));
            DimensionParameters dp = new DimensionParameters();
            dp.Terminator = "Tick";
            dp.TerminatorScale = 1.0;
            dp.DrawMode = Temporary;
            Assert.Equal(Temporary, DrawRoutines.DrawCell(app, "Test.Cell", library, dp).DrawnMode);
            Assert.Single(Model(app));
        }

        /// <summary>
        /// Attaching a missing file reports false and leaves no library, so drawing returns null;
        /// after a real attach, scale 3 at angle 0 gives RowX.X of 3, the temporary cell comes back
        /// never shown, and only the Tick cell is stored.
        /// </summary>
        [Fact]
        public void CellsClassAttachesItsLibraryAndTagsWithItsMethodName()
        {
            Application app = NewApp(true);
            Cells cells = new Cells(app);
            cells.MethodName = "Test.Cells";
            Assert.False(cells.AttachProgramCellLibrary(CellLibrary() + ".missing"));
            Assert.Null(cells.DrawCell(P(0, 0), 0.0, 1.0, "Arrow"));
            Assert.True(cells.AttachProgramCellLibrary(CellLibrary()));
            CellElement cell = cells.DrawCell(P(1, 1), 0.0, 3.0, "Tick");
            Assert.Equal("Test.Cells", Tag(cell));
            Assert.Equal(3.0, cell.Orientation.RowX.X, 10);
            Assert.Null(cells.DrawTemporaryCell(P(0, 0), 0.0, 1.0, "Arrow").DrawnMode);
            Assert.Null(cells.DrawCell(P(0, 0), 0.0, 1.0, "Nope"));
            Assert.Single(Model(app));
        }

        /// <summary>
        /// The line moves to Dims but the text stays on Default because elements whose
        /// IsTextElement is true are expected to be skipped; with the unknown level Nope the line,
        /// reset to Default, stays there and the cell is still made.
        /// </summary>
        [Fact]
        public void DrawCell1MovesOnlyTheNonTextElementsToTheLevel()
        {
            Application app = NewApp(true);
            Element[] elements = new Element[]
            {
                app.CreateLineElement2(null, P(0, 0), P(1, 0)),
                app.CreateTextElement1(null, "A", P(0, 1), app.Matrix3dIdentity())
            };
            CellElement cell = DrawRoutines.DrawCell1(app, "Group", elements, P(0, 0), "Dims");
            Assert.Same(cell, Model(app)[0]);
            Assert.Equal("Group", cell.Name);
            Assert.Equal(2, cell.GetSubElements().Length);
            Assert.Equal("Dims", elements[0].Level.Name);
            Assert.Equal("Default", elements[1].Level.Name);

            elements[0].Level = app.ActiveDesignFile.Levels["Default"];
            Assert.NotNull(DrawRoutines.DrawCell1(app, "Group", elements, P(0, 0), "Nope"));
            Assert.Equal("Default", elements[0].Level.Name);
        }

        /// <summary>
        /// GetTagSet is expected to match the exact, case-sensitive name, and AddTagDefinition to
        /// add one hidden, non-constant Name definition. TagElement should write the Tags name into
        /// that tag and redraw the element in Normal mode, and a null element must not throw.
        /// </summary>
        [Fact]
        public void TagsNeedTheMethodTagSet()
        {
            Application app = NewApp(false);
            Assert.Empty(DrawRoutines.DrawLine(app, "Test.Line", P(0, 0), P(1, 0), Normal, "Dims").Tags);

            Tags tags = new Tags(app, "Test.Tags");
            Assert.Null(tags.GetTagSet(app, "Method"));
            TagSet tagSet = app.ActiveDesignFile.TagSets.Add("Method");
            tags.AddTagDefinition(tagSet);
            Assert.Same(tagSet, tags.GetTagSet(app, "Method"));
            Assert.Null(tags.GetTagSet(app, "method"));
            foreach (TagDefinition definition in tagSet.TagDefinitions)
            {
                Assert.Equal("Name", definition.Name);
                Assert.True(definition.IsHidden);
                Assert.False(definition.IsConstant);
            }

            LineElement line = app.CreateLineElement2(null, P(0, 0), P(1, 0));
            tags.TagElement(line);
            Assert.Equal("Test.Tags", Tag(line));
            Assert.Equal(Normal, line.DrawnMode);
            tags.TagElement(null);
        }

        /// <summary>
        /// Nope is expected to resolve to Default, the level every new design file starts with.
        /// </summary>
        [Fact]
        public void LevelFromNameFallsBackToDefault()
        {
            Application app = NewApp(true);
            Assert.Equal("Dims", DrawingLevels.LevelFromName(app, "Dims").Name);
            Assert.Equal("Default", DrawingLevels.LevelFromName(app, "Nope").Name);
        }
    }
}
