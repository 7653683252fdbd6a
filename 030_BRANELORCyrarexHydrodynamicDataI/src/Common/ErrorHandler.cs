using System;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Reports import errors to the user; the importer goes on with the data it could read.
    /// </summary>
    public static class ErrorHandler
    {
        public static void LogError(string message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
