/*
 * Parses a length and an angle from the command line with Helpers.GetValidDouble and prints the
 * length rounded by ToNearestSixteenth and the angle split into degrees, minutes and seconds. It
 * then builds combo-box XML from an inline Shapes document and checks it against the embedded
 * ComboBox.xml template. Last it reports whether the third argument passes
 * LoadAnalyzer.IsValidLogFileName.
 */
using System;
using System.Xml;
using CyviNia;

namespace CyviNiaExample
{
    /// <summary>
    /// Shows CyviNia's helpers on a length in inches, an angle in radians and a log file name.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // All three arguments are needed; fewer prints the usage line and returns 1.
            if (args.Length < 3)
            {
                Console.WriteLine("usage: CyviNiaExample.exe LENGTH_IN_INCHES ANGLE_IN_RADIANS LOG_FILE_NAME");
                return 1;
            }
            double length = Helpers.GetValidDouble(args[0]);
            double angle = Helpers.GetValidDouble(args[1]);
            Console.WriteLine("length: " + Helpers.ToNearestSixteenth(length, true, false));
            Console.WriteLine("angle: " + Helpers.DegreesFromRadianAngle(angle) + " deg "
                + Helpers.MinutesFromRadianAngle(angle) + " min " + Helpers.SecondsFromRadianAngle(angle) + " sec");

            XmlDocument source = new XmlDocument();
            source.LoadXml("<Shapes selected=\"2\"><Shape id=\"1\"><Name>Girder</Name></Shape><Shape id=\"2\"><Name>Deck</Name></Shape></Shapes>");
            string comboBoxXml = XmlHelpers.GetComboBoxXml(source.DocumentElement, "id", "Name");
            Console.WriteLine("combo box: " + comboBoxXml);
            XmlDocument comboBox = new XmlDocument();
            comboBox.LoadXml(comboBoxXml);
            // The manifest resource name is the assembly's namespace, folder and file name joined
            // by dots.
            string template = AssemblyHelper.GetEmbeddedResource("CyviNia.Resources.ComboBox.xml");
            Console.WriteLine("matches the template: " + XmlHelpers.ValidateDocument(comboBox, template));

            // An ArgumentException from the log-file check prints its message instead of ending
            // the program, so it still returns 0.
            try
            {
                Console.WriteLine("valid log file name: " + new LoadAnalyzer().IsValidLogFileName(args[2]));
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine("log file name: " + ex.Message);
            }
            return 0;
        }
    }
}
