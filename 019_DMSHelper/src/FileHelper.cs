/*
 * Loads a file into a byte array, either reading its bytes directly or decoding its entire text
 * content as base64.
 */
using System.IO;

namespace DMSHelper
{
    public static class FileHelper
    {
        public static byte[] LoadBytesFromBase64File(string fileName)
        {
            var filestring = File.ReadAllText(fileName);
            return System.Convert.FromBase64String(filestring);
        }

        public static byte[] LoadBytesFromBytesFile(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }
    }
}
