/*
 * Checks the BridgeGroup host helpers: the trace log and how exceptions reach it, how the
 * MicroStation path is found in the registry, how the program is started on a project, and how
 * images are loaded. The tests share process-wide state, such as the registry keys under
 * Software\BridgeGroupTests, the working directory, the Trace listeners and the USTATION_ARGS_FILE
 * variable. Each test restores that state in a finally block, so a later test starts without the
 * keys. RunAndRecord starts the program, then polls for the file it writes, because
 * RunMicroStation returns without waiting.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using BridgeGroup;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The log, the MicroStation stand-in found through Mono's registry, and images.
    /// </summary>
    public class BridgeGroupHostTests
    {
        /// <summary>
        /// All three keys sit under one subkey, so a single DeleteSubKeyTree in each finally block
        /// removes everything the tests wrote.
        /// </summary>
        const string Key = "HKEY_CURRENT_USER\\Software\\BridgeGroupTests\\MicroStation";
        const string OpenRoadsKey = "HKEY_CURRENT_USER\\Software\\BridgeGroupTests\\OpenRoads";
        /// <summary>
        /// Nothing ever writes this key, so a lookup through it always fails.
        /// </summary>
        const string MissingKey = "HKEY_CURRENT_USER\\Software\\BridgeGroupTests\\Missing";

        /// <summary>
        /// Resolved four folders up from the test binaries' base directory to the ustation
        /// executable under stubs/microstation.
        /// </summary>
        static readonly string Ustation = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "..", "..", "..", "..", "stubs", "microstation", "ustation"));

        [Fact]
        public void LoggerStartsBesideTheAssemblyAndReceivesFailures()
        {
            // The expected log sits in the folder of the assembly's CodeBase. It is deleted first,
            // so the StartsWith check below sees the header of a fresh log.
            string log = Path.Combine(Path.GetDirectoryName(new Uri(typeof(DrawRoutines).Assembly.CodeBase).LocalPath), "BridgeGroup.Log");
            File.Delete(log);
            string saved = Environment.CurrentDirectory;
            try
            {
                // The code strips "file:///" as on Windows, which under Mono leaves a path relative
                // to the root.
                Environment.CurrentDirectory = "/";
                DrawRoutines.StartBGLogger();
            }
            finally
            {
                Environment.CurrentDirectory = saved;
            }
            try
            {
                // A three-level chain, so the log must show the base message and then inner
                // exceptions numbered 1 and 2.
                AppCommon.LogEx(new InvalidOperationException("outer", new ArgumentException("middle", new Exception("inner"))));
                // With null as the third argument this call is expected to fail inside
                // DrawLineString, and the assertion below finds that method in the logged stack
                // trace.
                DrawRoutines.DrawLineString(new Bentley.Interop.MicroStationDGN.Application(), "Test", null,
                    Bentley.Interop.MicroStationDGN.MsdDrawingMode.msdDrawingModeNormal, "Default");
                // A logger on a folder that does not exist; its path must still appear in the
                // shared log text.
                new AppLogger("/no/such/folder/Other.Log", "other");
            }
            finally
            {
                // The log stays open, unshared, while its listener is registered.
                Trace.Listeners.Remove(DrawRoutines.appLog.signsListener);
                // Closing the listener releases the file so that ReadAllText can open it.
                DrawRoutines.appLog.signsListener.Close();
            }
            string text = File.ReadAllText(log);
            Assert.StartsWith("**** BRIDGE GROUP LOGGER. ****", text);
            Assert.Contains("BridgeGroup - Base Exception: outer", text);
            Assert.Contains("Inner Exception # 1 | middle", text);
            Assert.Contains("Inner Exception # 2 | inner", text);
            Assert.Contains("at BridgeGroup.DrawRoutines.DrawLineString", text);
            Assert.Contains("/no/such/folder/Other.Log", text);

            // The folder is built under ApplicationData from the second argument and created. The
            // test then deletes its parent, ApplicationData/BridgeGroupTests, with everything in
            // it.
            string folder = DrawRoutines.appLog.BuildAppLoggerFolder("/BridgeGroupTests", "/BridgeGroupTests/Logs");
            Assert.True(Directory.Exists(folder));
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/BridgeGroupTests/Logs", folder);
            Directory.Delete(Path.GetDirectoryName(folder), true);
        }

        [Fact]
        public void FoundMicroStationWhenEitherKeyNamesAFile()
        {
            try
            {
                Registry.SetValue(Key, "ApplicationPath", "/no/such/ustation");
                Registry.SetValue(OpenRoadsKey, "ApplicationPath", Ustation);
                // The first key names a path that does not exist, and the second names a real
                // file, so one valid key is enough to return true.
                Assert.True(new TestForMicroStation(Key, OpenRoadsKey).FoundMicroStation());
                Assert.False(new TestForMicroStation(Key, MissingKey).FoundMicroStation());
            }
            finally
            {
                // Passing false means no exception is thrown if the tree is already gone.
                Registry.CurrentUser.DeleteSubKeyTree("Software\\BridgeGroupTests", false);
            }
        }

        /// <summary>
        /// Returns the lines the launched program recorded. It waits up to 100 polls of 100 ms (10
        /// s) for at least two lines.
        /// </summary>
        static string[] RunAndRecord(string project, bool openIcon, string record)
        {
            File.Delete(record);
            // MissingKey as the second key means only Key can supply the program path.
            Assert.Equal(0, new OpenMicroStation(Key, MissingKey, project, openIcon).RunMicroStation());
            // The program is started and not waited on.
            for (int i = 0; i < 100 && (!File.Exists(record) || File.ReadAllLines(record).Length < 2); i++)
            {
                Thread.Sleep(100);
            }
            return File.ReadAllLines(record);
        }

        [Fact]
        public void RunMicroStationStartsTheProgramOnTheDesignFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "BridgeGroupRun");
            Directory.CreateDirectory(folder);
            string project = Path.Combine(folder, "Bridge.prj");
            File.WriteAllText(project, "");
            File.WriteAllText(Path.Combine(folder, "Bridge.dgn"), "");
            string record = Path.Combine(folder, "args.txt");
            // The launched program is expected to write its arguments, one per line, to the file
            // this variable names.
            Environment.SetEnvironmentVariable("USTATION_ARGS_FILE", record);
            try
            {
                // Key is not yet set and MissingKey never is, so no program is found and the
                // result is -1.
                Assert.Equal(-1, new OpenMicroStation(Key, MissingKey, project, true).RunMicroStation());
                Registry.SetValue(Key, "ApplicationPath", Ustation);
                // With openIcon true, the argument is the .dgn beside the project, joined with a
                // backslash. With false, the project path is passed unchanged.
                Assert.Equal(new string[] { "-ws_GARTATOR_USER=1", folder + "\\Bridge.dgn" }, RunAndRecord(project, true, record));
                Assert.Equal(new string[] { "-ws_GARTATOR_USER=1", project }, RunAndRecord(project, false, record));
            }
            finally
            {
                Environment.SetEnvironmentVariable("USTATION_ARGS_FILE", null);
                Registry.CurrentUser.DeleteSubKeyTree("Software\\BridgeGroupTests", false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LoadImageFromFileAddsTheJpgExtension()
        {
            string image = Path.Combine(Path.GetTempPath(), "BridgeGroupImage");
            // A 4 by 3 image is saved with a .jpg extension. LoadImageFromFile receives the name
            // without that extension.
            using (Bitmap bitmap = new Bitmap(4, 3))
            {
                bitmap.Save(image + ".jpg", ImageFormat.Jpeg);
            }
            using (Bitmap loaded = ShowImage.LoadImageFromFile(image))
            {
                Assert.Equal(new Size(4, 3), loaded.Size);
            }
            File.Delete(image + ".jpg");
            // Once the .jpg is gone, loading throws instead of returning null.
            Assert.ThrowsAny<Exception>(() => ShowImage.LoadImageFromFile(image));
        }
    }
}
