/*
 * Checks the CyviNia helpers: text-to-number and angle conversions, string Left/Right, feet-inch
 * formatting, XML serialization, template validation and node editing, DataGridView row moves,
 * embedded resources, process launching and log-name checks. Small fixtures are built by Load (XML
 * text to a document) and Grid (a one-column grid), and Order reduces a grid to a compact string.
 * The assembly attribute makes all tests in the assembly run one at a time, because several of
 * them change global state and restore it in finally blocks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CyviNia;
using Xunit;

// Several tests change process-wide state (the working directory, Trace listeners, the registry).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A public type with public settable properties, so XmlSerializer can round-trip it through a
    /// root element named Sample.
    /// </summary>
    public class Sample
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    public class CyviNiaTests
    {
        /// <summary>
        /// The manifest name of the ComboBox template; the lookup also accepts it in lower case.
        /// </summary>
        const string Template = "CyviNia.Resources.ComboBox.xml";

        static XmlDocument Load(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        [Fact]
        public void NumbersFromTextFallBackToZero()
        {
            Assert.Equal(2.5, Helpers.GetValidDouble("2.5"));
            Assert.Equal(0.0, Helpers.GetValidDouble(""));
            Assert.Equal(0.0, Helpers.GetValidDouble("abc"));
            // Int16 parsing truncates toward zero, so "-3.9" gives -3. A value outside the Int16
            // range, such as 40000, gives 0, as null does.
            Assert.Equal(-3, Helpers.GetValidInt16("-3.9"));
            Assert.Equal(0, Helpers.GetValidInt16("40000"));
            Assert.Equal(0, Helpers.GetValidInt16(null));
            Assert.Equal(40000, Helpers.GetValidInt32("40000"));
            Assert.Equal(7, Helpers.GetValidInt32("7.8"));
            Assert.Equal(0, Helpers.GetValidInt32("x"));
            // Unlike the Int16 case, an Int32 overflow surfaces as OverflowException rather than
            // 0.
            Assert.Throws<OverflowException>(() => Helpers.GetValidInt32("9999999999"));
        }

        [Fact]
        public void IsNumericAcceptsNumbersAndBooleansButNotDates()
        {
            // Exponent notation counts as numeric, and so does a boolean. A DateTime and trailing
            // letters do not.
            Assert.True(Helpers.IsNumeric("1e3"));
            Assert.True(Helpers.IsNumeric(true));
            Assert.True(Helpers.IsNumeric(3.5m));
            Assert.False(Helpers.IsNumeric(null));
            Assert.False(Helpers.IsNumeric(DateTime.Now));
            Assert.False(Helpers.IsNumeric("12a"));
        }

        [Fact]
        public void LeftAndRightStopAtTheEnds()
        {
            Assert.Equal("ab", "abcdef".Left(2));
            Assert.Equal("ef", "abcdef".Right(2));
            // A count past the string's length returns the whole string rather than throwing.
            Assert.Equal("abc", "abc".Left(10));
            Assert.Equal("abc", "abc".Right(10));
        }

        [Fact]
        public void ToNearestSixteenthFormatsFeetInchesAndFractions()
        {
            // 14.5 inches is 1 foot, 2 inches and 8/16, which is reduced to 1/2. The second
            // argument adds the ' and " marks; without it a trailing space remains.
            Assert.Equal("1'-2 1/2 \"", Helpers.ToNearestSixteenth(14.5, true, false));
            Assert.Equal("1-2 1/2 ", Helpers.ToNearestSixteenth(14.5, false, false));
            // With the third argument true the value is read as feet: 1.5 feet is 18 inches,
            // giving 1'-6 with no fraction.
            Assert.Equal("1'-6", Helpers.ToNearestSixteenth(1.5, true, true));
            // Under a foot the feet part is dropped. 0.0625 is exactly 1/16.
            Assert.Equal("3 1/16 \"", Helpers.ToNearestSixteenth(3.0625, true, false));
            Assert.Equal("0\"", Helpers.ToNearestSixteenth(0.0, true, false));
            // A remainder of 31/32 or more rounds up to the next inch.
            Assert.Equal("3", Helpers.ToNearestSixteenth(2.97, false, false));
        }

        [Fact]
        public void AnglesConvertBetweenFieldsAndRadians()
        {
            // 10 + 30/60 + 36/3600 = 10.51 degrees, compared to 10 decimal places. Empty fields
            // count as zero.
            Assert.Equal(10.51, Helpers.AngleFromDegMinSecTextFields("10", "30", "36"), 10);
            Assert.Equal(0.0, Helpers.AngleFromDegMinSecTextFields("", "", ""));
            // Converts 45°30'45" to radians and checks that each field comes back as text.
            double radians = Helpers.AngleFromDegMinSecTextFields("45", "30", "45") * Math.PI / 180;
            Assert.Equal("45", Helpers.DegreesFromRadianAngle(radians));
            Assert.Equal("30", Helpers.MinutesFromRadianAngle(radians));
            Assert.Equal("45", Helpers.SecondsFromRadianAngle(radians));
            // -0.5 degrees gives "-1", so the degree part rounds down rather than toward zero.
            Assert.Equal("-1", Helpers.DegreesFromRadianAngle(-0.5 * Math.PI / 180));
            Assert.False(Helpers.TanAngleIsInfinity(Math.PI / 4));
        }

        [Fact]
        public void RoundDownAndEvenness()
        {
            // Digits past the second place are cut, not rounded: 2.789 gives 2.78. A negative
            // number or a negative digit count gives 0.
            Assert.Equal(2.78, Helpers.RoundDownPositiveNumbers(2.789, 2));
            Assert.Equal(0.0, Helpers.RoundDownPositiveNumbers(-2.789, 2));
            Assert.Equal(0.0, Helpers.RoundDownPositiveNumbers(2.789, -1));
            Assert.True(Helpers.IsEven(4));
            // Evenness holds for negative numbers too: -2 is even and -3 is not.
            Assert.True(Helpers.IsEven(-2));
            Assert.False(Helpers.IsEven(-3));
        }

        [Fact]
        public void SerializeAndDeserializeThroughDocumentAndFile()
        {
            Sample sample = new Sample { Name = "Pier", Count = 3 };
            // Serialize returns a document whose root is named after the type, and Deserialize
            // accepts that document directly.
            XmlDocument doc = XmlHelpers.Serialize(sample, typeof(Sample));
            Assert.Equal("Pier", doc.SelectSingleNode("/Sample/Name").InnerText);
            Sample back = (Sample)XmlHelpers.Deserialize(doc, typeof(Sample));
            Assert.Equal(3, back.Count);

            string path = Path.GetTempFileName();
            doc.Save(path);
            Assert.Equal("Pier", ((Sample)XmlHelpers.Deserialize(path, typeof(Sample))).Name);
            File.Delete(path);
            // Deserializing from a path that no longer exists returns null rather than throwing.
            Assert.Null(XmlHelpers.Deserialize(path, typeof(Sample)));
            // A type the serializer refuses gives null too.
            Assert.Null(XmlHelpers.Serialize(new ArgumentException("x"), typeof(ArgumentException)));
            // A document whose root does not match the type also gives null.
            Assert.Null(XmlHelpers.Deserialize(Load("<Other/>"), typeof(Sample)));
        }

        [Fact]
        public void ValidateDocumentChecksElementsAndAttributesOfTheTemplate()
        {
            string template = AssemblyHelper.GetEmbeddedResource(Template);
            XmlDocument root = Load("<Items selected=\"1\"><Item id=\"1\"><Name>Deck</Name></Item></Items>");
            // The ComboBox text built from Items is the one document the template accepts.
            XmlDocument comboBox = Load(XmlHelpers.GetComboBoxXml(root.DocumentElement, "id", "Name"));
            Assert.True(XmlHelpers.ValidateDocument(comboBox, template));
            Assert.True(XmlHelpers.UpdateDocument(comboBox, template));
            // This differs from the valid document only by lacking the selected attribute on
            // ComboBox.
            Assert.False(XmlHelpers.ValidateDocument(Load("<ComboBox><Item displaytext=\"a\" value=\"1\"/></ComboBox>"), template));
            // No Item children fails validation.
            Assert.False(XmlHelpers.ValidateDocument(Load("<ComboBox selected=\"\"/>"), template));
            // An Item without displaytext makes UpdateDocument return false.
            Assert.False(XmlHelpers.UpdateDocument(Load("<ComboBox selected=\"\"><Item value=\"1\"/></ComboBox>"), template));
            Assert.False(XmlHelpers.ValidateDocument(null, template));
            Assert.False(XmlHelpers.UpdateDocument(null, template));
            // A template that is not well-formed throws a plain Exception with this prefix, and
            // UpdateDocument throws too, rather than either returning false.
            Exception e = Assert.Throws<Exception>(() => XmlHelpers.ValidateDocument(comboBox, "<ComboBox>"));
            Assert.StartsWith("Invalid Template Xml: ", e.Message);
            Assert.Throws<Exception>(() => XmlHelpers.UpdateDocument(comboBox, "<ComboBox>"));
        }

        [Fact]
        public void ComboBoxXmlAndCleanXml()
        {
            XmlDocument root = Load("<Items selected=\"2\"><Item id=\"1\"><Name>A</Name></Item><Item id=\"2\"><Name>B</Name></Item></Items>");
            // Each Item's id attribute becomes value, its Name child's text becomes displaytext,
            // and the root's selected attribute is copied.
            Assert.Equal("<ComboBox selected=\"2\"><Item displaytext=\"A\" value=\"1\"/><Item displaytext=\"B\" value=\"2\"/></ComboBox>",
                XmlHelpers.GetComboBoxXml(root.DocumentElement, "id", "Name"));
            // An Items root with no selected attribute and no Item children throws
            // NullReferenceException.
            Assert.Throws<NullReferenceException>(() => XmlHelpers.GetComboBoxXml(Load("<Items/>").DocumentElement, "id", "Name"));
            root = Load("<Items selected=\"1\"><Item id=\"1&amp;2\"><Name>Pier \"A\" &lt;1&gt;</Name></Item></Items>");
            // Ampersands, quotes and angle brackets survive escaping, so the built text parses
            // back to the original values.
            Assert.Equal("Pier \"A\" <1>", Load(XmlHelpers.GetComboBoxXml(root.DocumentElement, "id", "Name"))
                .SelectSingleNode("/ComboBox/Item[@value='1&2']/@displaytext").Value);
            // Escapes <, > and & as entities.
            Assert.Equal("a &lt;b&gt; &amp; c", XmlHelpers.CleanXml("a <b> & c"));
        }

        [Fact]
        public void NodesAndAttributesAreCopiedAndCreated()
        {
            XmlDocument doc = Load("<Root><Source kind=\"beam\"><Span>10</Span></Source><Target a=\"1\"><Old/></Target></Root>");
            XmlNode source = doc.SelectSingleNode("/Root/Source");
            XmlNode target = doc.SelectSingleNode("/Root/Target");

            XmlNode copy = XmlHelpers.CopyNode(source, target);
            Assert.Equal("<Source kind=\"beam\"><Span>10</Span></Source>", copy.OuterXml);
            // CopyNode copies attributes unless its third argument is false. A null source or
            // target returns null.
            Assert.Equal("<Source><Span>10</Span></Source>", XmlHelpers.CopyNode(source, target, false).OuterXml);
            Assert.Null(XmlHelpers.CopyNode(null, target));
            Assert.Null(XmlHelpers.CopyNode(source, null));

            XmlHelpers.CopyAttributes(source, target);
            Assert.Equal("beam", target.Attributes["kind"].Value);
            // AppendAttribute replaces an existing attribute's value instead of adding a
            // duplicate, so @kind still counts once.
            XmlHelpers.AppendAttribute(target, "kind", "slab");
            Assert.Equal(1, target.SelectNodes("@kind").Count);
            Assert.Equal("slab", target.Attributes["kind"].Value);
            // An invalid attribute name throws a plain Exception, while CreateChildNode below lets
            // XmlException through.
            Assert.Throws<Exception>(() => XmlHelpers.AppendAttribute(target, "bad name", "x"));

            XmlNode empty = XmlHelpers.CreateChildNode(doc.DocumentElement, "Empty");
            // Argument order is the reverse of CopyNode: the target comes first, and source's
            // children are copied into it.
            XmlHelpers.CopyChildNodes(empty, source);
            Assert.Equal("<Empty><Span>10</Span></Empty>", empty.OuterXml);
            // The flag sets the position: false inserts the new node as its parent's first child,
            // true as its last.
            Assert.Equal("First", XmlHelpers.CreateChildNode(doc, "First", false).ParentNode.FirstChild.Name);
            Assert.Equal("Last", XmlHelpers.CreateChildNode(doc.DocumentElement, "Last", true).ParentNode.LastChild.Name);
            // A document with no root element yields null.
            Assert.Null(XmlHelpers.CreateChildNode(new XmlDocument(), "Orphan", true));
            Assert.Throws<XmlException>(() => XmlHelpers.CreateChildNode(doc.DocumentElement, "bad name"));
        }

        [Fact]
        public void InnerTextAndAttributeValuesByXpath()
        {
            XmlDocument doc = Load("<Root><Span length=\"12.5\" fixed=\"true\" bad=\"x\">A</Span></Root>");
            XmlNode span = doc.SelectSingleNode("/Root/Span");
            Assert.Equal("A", XmlHelpers.GetInnerText(doc, "/Root/Span"));
            Assert.Equal("A", XmlHelpers.GetInnerText(doc.DocumentElement, "Span"));
            Assert.Equal("", XmlHelpers.GetInnerText(doc, "/Root/None"));
            // The cast picks the XmlDocument overload. A null document, a missing node and an
            // invalid XPath each give an empty string.
            Assert.Equal("", XmlHelpers.GetInnerText((XmlDocument)null, "/Root"));
            Assert.Equal("", XmlHelpers.GetInnerText(doc, "[bad"));

            XmlHelpers.SetInnerText(doc, "/Root/Span", "B");
            // Setting text through a path that matches nothing changes nothing and creates no
            // node.
            XmlHelpers.SetInnerText(doc, "/Root/None", "C");
            Assert.Equal("B", span.InnerText);
            XmlHelpers.SetInnerText(doc.DocumentElement, "Span", "D");
            Assert.Equal("D", span.InnerText);
            XmlHelpers.SetInnerText(span, "E");
            Assert.Equal("<Root><Span length=\"12.5\" fixed=\"true\" bad=\"x\">E</Span></Root>", doc.OuterXml);

            Assert.Equal("12.5", XmlHelpers.GetAttributeValue(span, "length"));
            Assert.Equal("12.5", XmlHelpers.GetAttributeValue(doc, "/Root/Span", "length"));
            Assert.Equal("", XmlHelpers.GetAttributeValue(doc, "/Root/None", "length"));
            Assert.Equal("", XmlHelpers.GetAttributeValue(doc.DocumentElement, "Span", "none"));
            Assert.Equal(12.5, XmlHelpers.GetAttributeValueAsDouble(doc, "/Root/Span", "length", 1.0));
            // A value that does not parse as a double gives the supplied default.
            Assert.Equal(1.0, XmlHelpers.GetAttributeValueAsDouble(doc, "/Root/Span", "bad", 1.0));
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // Under de-DE the decimal separator is a comma, yet "12.5" still parses as 12.5,
                // so parsing does not follow the thread culture.
                Assert.Equal(12.5, XmlHelpers.GetAttributeValueAsDouble(doc, "/Root/Span", "length", 1.0));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.True(XmlHelpers.GetAttributeBoolValue(span, "fixed", false));
            // A missing attribute gives the default passed in.
            Assert.True(XmlHelpers.GetAttributeBoolValue(span, "none", true));

            XmlHelpers.SetAttributeValue(span, "length", "20");
            XmlHelpers.SetAttributeValue(doc, "/Root/Span", "fixed", "false");
            XmlHelpers.SetAttributeValue(doc.DocumentElement, "Span", "none", "1");
            XmlHelpers.SetAttributeValue(doc, "/Root/None", "length", "1");
            // Only existing attributes change. The "none" attribute set through a relative path is
            // not added, and a missing node is ignored.
            Assert.Equal("<Span length=\"20\" fixed=\"false\" bad=\"x\">E</Span>", span.OuterXml);
        }

        /// <summary>
        /// AllowUserToAddRows is false, so Rows holds only the data rows. The grid is hosted on a
        /// form and its control created before tests set CurrentCell.
        /// </summary>
        static DataGridView Grid(params string[] values)
        {
            Form form = new Form();
            DataGridView dgv = new DataGridView();
            dgv.AllowUserToAddRows = false;
            dgv.Columns.Add("Name", "Name");
            foreach (string value in values)
            {
                dgv.Rows.Add(value);
            }
            form.Controls.Add(dgv);
            form.CreateControl();
            dgv.CreateControl();
            return dgv;
        }

        /// <summary>
        /// Joins each row's first cell, then "@" and the current row index; for example, rows B, A,
        /// C with row 0 current give "BAC@0".
        /// </summary>
        static string Order(DataGridView dgv)
        {
            string order = "";
            foreach (DataGridViewRow row in dgv.Rows)
            {
                order += row.Cells[0].Value;
            }
            return order + "@" + dgv.CurrentRow.Index;
        }

        [Fact]
        public void GridRowsMoveUpDownAndToTheCurrentIndex()
        {
            DataGridView dgv = Grid("A", "B", "C");
            dgv.CurrentCell = dgv.Rows[1].Cells[0];
            // Moving row 1 up swaps it with row 0, and the current row follows it to index 0.
            DGVHelpers.MoveRowUp(dgv);
            Assert.Equal("BAC@0", Order(dgv));
            DGVHelpers.MoveRowUp(dgv);
            // At the top, a further move up changes nothing. Likewise, at the bottom a move down
            // changes nothing.
            Assert.Equal("BAC@0", Order(dgv));
            DGVHelpers.MoveRowDown(dgv);
            Assert.Equal("ABC@1", Order(dgv));
            dgv.CurrentCell = dgv.Rows[2].Cells[0];
            DGVHelpers.MoveRowDown(dgv);
            Assert.Equal("ABC@2", Order(dgv));
            dgv.CurrentCell = dgv.Rows[0].Cells[0];
            // With row 0 current, the last row C is moved to index 0, so ABC becomes CAB.
            DGVHelpers.PositionRowAtCurrentIndex(dgv);
            Assert.Equal("CAB@0", Order(dgv));
            // A null grid is ignored rather than throwing.
            DGVHelpers.MoveRowUp(null);

            // The last data row stays above the grid's new-row placeholder.
            dgv.AllowUserToAddRows = true;
            dgv.CurrentCell = dgv.Rows[2].Cells[0];
            DGVHelpers.MoveRowDown(dgv);
            Assert.Equal("CAB@2", Order(dgv));
        }

        [Fact]
        public void EmbeddedResourceIsReadAndSaved()
        {
            string template = AssemblyHelper.GetEmbeddedResource(Template);
            Assert.Contains("<ComboBox selected=\"\">", template);
            // The resource lookup ignores case. An unknown name gives an empty string.
            Assert.Equal(template, AssemblyHelper.GetEmbeddedResource(Template.ToLower()));
            Assert.Equal("", AssemblyHelper.GetEmbeddedResource("CyviNia.Resources.None.xml"));

            string path = Path.Combine(Path.GetTempPath(), "ComboBoxTemplate.xml");
            File.Delete(path);
            AssemblyHelper.SaveEmbeddedResource(Template, path);
            Assert.Equal(template, File.ReadAllText(path));
            File.Delete(path);
            AssemblyHelper.SaveEmbeddedResource("CyviNia.Resources.None.xml", path);
            // Saving an unknown resource writes no file.
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void RunProgramWaitsForItsProgramOnlyWhenAsked()
        {
            string path = Path.Combine(Path.GetTempPath(), "RunProgram.txt");
            File.Delete(path);
            // With the last argument true, RunProgram returns only after the shell has written the
            // file.
            AssemblyHelper.RunProgram("/bin/sh", "-c \"sleep 1; echo done > " + path + "\"", true);
            Assert.True(File.Exists(path));
            File.Delete(path);
            AssemblyHelper.RunProgram("/bin/sh", "-c \"sleep 2; echo done > " + path + "\"", false);
            // With false it returns at once, before the two-second sleep ends, so the file does
            // not yet exist.
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void AssemblyFolderPathOfALoadedAssembly()
        {
            string expected = Path.GetDirectoryName(new Uri(typeof(Helpers).Assembly.CodeBase).LocalPath);
            string saved = Environment.CurrentDirectory;
            try
            {
                // The code strips "file:" and the slashes as on Windows; under Mono that leaves a
                // path relative to the root.
                Environment.CurrentDirectory = "/";
                // The assembly is matched by a lower-case name, and an assembly that is not loaded
                // gives an empty string.
                Assert.Equal(expected, AssemblyHelper.GetAssemblyFolderPath("cyvinia"));
                Assert.Equal("", AssemblyHelper.GetAssemblyFolderPath("NotLoaded"));
            }
            finally
            {
                Environment.CurrentDirectory = saved;
            }
        }

        [Fact]
        public void LogFileNamesMustEndInSlf()
        {
            Assert.True(new LoadAnalyzer().IsValidLogFileName("run.SLF"));
            // The extension check is case-sensitive: only ".SLF" passes.
            Assert.False(new LoadAnalyzer().IsValidLogFileName("run.slf"));
            Assert.False(new FileExtensionManager().IsValidLogFileName("run.txt"));
            // An empty name throws ArgumentException and null throws NullReferenceException,
            // rather than either returning false.
            Assert.Throws<ArgumentException>(() => new LoadAnalyzer().IsValidLogFileName(""));
            Assert.Throws<NullReferenceException>(() => new LoadAnalyzer().IsValidLogFileName(null));
            // A LoadAnalyzer given another extension manager defers to it, so StubExtensionManager
            // accepts ".txt", which FileExtensionManager rejects.
            Assert.True(new LoadAnalyzer(new StubExtensionManager()).IsValidLogFileName("run.txt"));
        }
    }
}
