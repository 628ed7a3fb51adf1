/*
 * Checks log file names through an IExtensionManager. LoadAnalyzer forwards each name to the
 * manager it holds: a FileExtensionManager by default, or one passed to its constructor, such as
 * StubExtensionManager, which accepts every name.
 */
using System;

namespace CyviNia
{
    public class LoadAnalyzer
    {
        private IExtensionManager manager;

        public LoadAnalyzer()
        {
            manager = new FileExtensionManager();
        }

        public LoadAnalyzer(IExtensionManager mgr)
        {
            manager = mgr;
        }

        public bool IsValidLogFileName(string fileName)
        {
            return manager.IsValid(fileName);
        }

    }

    public class FileExtensionManager : IExtensionManager
    {
        public FileExtensionManager()
        {

        }
        /// <summary>
        /// Accepts only names ending in upper-case ".SLF", so "run.slf" gives false. An empty name
        /// throws ArgumentException, and a null name reaches EndsWith and throws.
        /// </summary>
        public bool IsValid(string fileName)
        {
            if (fileName == string.Empty)
                throw new ArgumentException("Empty strings are not handled by IsValidLogFileName.");

            if (!fileName.EndsWith(".SLF")) return false;
            return true;
        }

        public bool IsValidLogFileName(string fileName)
        {
            IExtensionManager manager = new FileExtensionManager();
            return manager.IsValid(fileName);
        }

    }

    public class StubExtensionManager : IExtensionManager
    {
        public bool IsValid(string fileName)
        {
            return true;
        }
    }

    public interface IExtensionManager
    {
        bool IsValid(string fileName);
    }
}
