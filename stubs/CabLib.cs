// Stands in for CabLib, which no registry serves: hands the work on to Debian's cabextract.
using System.Diagnostics;
using System.IO;

namespace CabLib
{
    public class Extract
    {
        private string _singleFile;

        public void SetSingleFile(string name)
        {
            _singleFile = name;
        }

        /// <summary>
        /// Extracts the file set by SetSingleFile, or every file when none was set, into folder.
        /// </summary>
        public void ExtractFile(string cabinet, string folder)
        {
            string only = _singleFile == null ? "" : "-F \"" + _singleFile + "\" ";
            ProcessStartInfo start = new ProcessStartInfo("cabextract", "-q " + only + "-d \"" + folder + "\" \"" + cabinet + "\"");
            start.UseShellExecute = false;
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new IOException("cabextract could not extract " + cabinet);
            }
        }
    }
}
