/*
 * Pairs a local FileInfo with an operation string and an oldImageId value.
 */
using System.IO;

namespace App.VO
{
    public class VOFile
    {
        public string oldImageId;
        public FileInfo info;
        public string operation;
    }
}
