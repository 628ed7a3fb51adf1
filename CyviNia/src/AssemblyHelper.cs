namespace CyviNia
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows.Forms;
    using System.IO;

    public class AssemblyHelper
    {
        public AssemblyHelper()
        {
        }

        /* <summary>
          Method to save an embedded resource whose manifest name matches embeddedResourceName (case-insensitive)
        </summary>
        * <param name="embeddedResourceName">the full manifest name of the embedded resource</param>
        * <param name="filepath">location to save the embedded resource</param> */
        public static void SaveEmbeddedResource(string embeddedResourceName, string filepath)
        {
            // A missing resource writes nothing; a failure to read or write one is thrown to the
            // caller.
            try
            {
                AssemblyHelper helper = new AssemblyHelper();
                Assembly a = helper.GetAssembly();
                string[] assemblyResourceNames = a.GetManifestResourceNames();
                foreach (string assemblyResourceName in assemblyResourceNames)
                {
                    // Names are compared case-insensitively via ToUpper, so the first manifest
                    // name matching in any casing wins.
                    if (assemblyResourceName.ToUpper() == embeddedResourceName.ToUpper())
                    {
                        // retrieve the resource from the assembly; both streams are closed even
                        // when a step fails.
                        using (Stream FileReadStream = a.GetManifestResourceStream(assemblyResourceName))
                        {
                            BinaryReader FileReader = new BinaryReader(FileReadStream);
                            // FileMode.Create overwrites an existing file at filepath.
                            using (FileStream FileWriteStream = new FileStream(filepath, FileMode.Create))
                            {
                                BinaryWriter FileWriter = new BinaryWriter(FileWriteStream);
                                // The whole resource is read in one call, so its length must fit
                                // in an int.
                                FileWriter.Write(FileReader.ReadBytes((int)FileReadStream.Length));
                                FileWriter.Flush();
                                FileWriter.Close();
                                FileWriteStream.Close();
                                FileReader.Close();
                                FileReadStream.Close();
                                // Only the first match is written; later resources with the same
                                // upper-cased name are ignored.
                                return;
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw new Exception("Unable to save embedded resource: " + e.Message, e);
            }
        }

        /* <summary>
           Given the name of an embedded resource (ie; .xml) read the entire file into memory and return it as a string
         </summary>
         * <param name="embeddedResourceName">The full name of the Manifest Resource</param> */
        public static string GetEmbeddedResource(string embeddedResourceName)
        {

            // Any failure returns the empty string, the same result as a missing resource.
            try
            {
                AssemblyHelper helper = new AssemblyHelper();
                Assembly a = helper.GetAssembly();
                string[] assemblyResourceNames = a.GetManifestResourceNames();
                foreach (string assemblyResourceName in assemblyResourceNames)
                {
                    if (assemblyResourceName.ToUpper() == embeddedResourceName.ToUpper())
                    {
                        // retrieve the resource from the assembly 
                        Stream s = a.GetManifestResourceStream(assemblyResourceName);
                        // StreamReader uses its default encoding detection, so the text is decoded
                        // from a byte order mark if present, else as UTF-8.
                        StreamReader sr = new StreamReader(s);
                        string t = sr.ReadToEnd();
                        sr.Close();
                        s.Close();
                        return t;
                    }
                }
            }
            catch
            {
            }

            // Reached when no manifest name matches, or after a swallowed exception.
            return "";
        }
        /// <summary>
        /// Starts program with the given argument string and, when wait_for_exit is true, blocks
        /// the calling thread until it exits.
        /// </summary>
        public static void RunProgram(string program, string arguments, bool wait_for_exit)
        {
            Process process = new Process();
            process.EnableRaisingEvents = false;
            process.StartInfo.FileName = program;
            process.StartInfo.Arguments = arguments;
            process.Start();
            if (wait_for_exit)
            {
                process.WaitForExit();
            }
        }
        /// <summary>
        /// Returns the folder of the first loaded assembly whose simple name matches
        /// case-insensitively, or "" when none is loaded or the path cannot be built.
        /// </summary>
        public static string GetAssemblyFolderPath(string assembly_name)
        {
            string result = "";

            // get a list of the assemblies
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            // loop through each assembly and find the one with the requested name
            foreach (Assembly assembly in assemblies)
            {
                AssemblyName asmName = assembly.GetName();
                if (asmName.Name.ToUpper() == assembly_name.ToUpper())
                {
                    try
                    {
                        string path = asmName.CodeBase;
                        int index = path.IndexOf("file:");
                        if (index >= 0)
                        {
                            path = path.Substring(index + 5);
                        }
                        // Trim removes slashes at both ends, which also strips the leading slashes
                        // of a UNC path.
                        path = path.Trim(new char[] { '/' });
                        FileInfo fi = new FileInfo(path);
                        result = fi.DirectoryName;
                    }
                    catch
                    {
                    }
                    // Stops after the first name match even when building its path failed, leaving
                    // the result "".
                    break;
                }
            }
            return result;
        }

        /*  <summary>
            Returns the Assembly of this assembly.
            </summary>*/

        Assembly GetAssembly()
        {
            // GetType() of an AssemblyHelper instance, so this is always the assembly containing
            // AssemblyHelper.
            return this.GetType().Assembly;
        }

    }
}
