// Stand-in for the Crosstales file browser: the system's folder dialog is a host program, so the
// dialog's title and proposed folder are printed and the chosen folder is read as one input line.
using System;

namespace Crosstales.FB
{
    public static class FileBrowser
    {
        /// <summary>
        /// An empty line is a cancelled dialog and gives "".
        /// </summary>
        public static string OpenSingleFolder(string title, string directory)
        {
            Console.WriteLine(title + ": " + directory);
            return Console.ReadLine() ?? "";
        }
    }
}
