/*
 * A process-wide registry that maps file extensions to reader and writer objects for sample files
 * and area files. Each read or write call is routed to the object registered for the path's
 * extension. Registration has to happen before the matching calls. An unregistered extension gives
 * null or false rather than an exception.
 */
using System;
using System.Collections.Generic;

namespace ComponentAnalysisEditor
{
    public class DataFactory
    {
        /// <summary>
        /// Keys are the strings Path.GetExtension returns, including the leading dot. The default
        /// comparer is case-sensitive, so ".csv" and ".CSV" need separate registrations.
        /// </summary>
        private Dictionary<string, IDataReader> dataReaderMap = new Dictionary<string, IDataReader>();
        private Dictionary<string, IDataWriter> dataWriterMap = new Dictionary<string, IDataWriter>();

        private Dictionary<string, IAreaReader> areaReaderMap = new Dictionary<string, IAreaReader>();
        private Dictionary<string, IAreaWriter> areaWriterMap = new Dictionary<string, IAreaWriter>();
        /// <summary>
        /// Created on first access to Instance; every caller then shares the same four maps.
        /// </summary>
        private static DataFactory instance;
        public static DataFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DataFactory();
                }
                return instance;
            }
        }

        public Sample ReadSample(string filePath)
        {
            // Trailing separators are trimmed so that a folder path such as C:\data\run.xyz\ still
            // yields the extension ".xyz".
            string trimmed = (filePath ?? "").TrimEnd(new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar });
            var extension = System.IO.Path.GetExtension(trimmed);
            if (dataReaderMap.TryGetValue(extension, out var reader))
            {
                return reader.ReadSample(trimmed);
            }
            return null;
        }
        /// <summary>
        /// The first registration for an extension wins: a duplicate returns false and leaves the
        /// existing reader in place. The other three Register methods behave the same way.
        /// </summary>
        public bool RegisterDataReader(string extenstion, IDataReader reader)
        {
            if (dataReaderMap.ContainsKey(extenstion))
            {
                return false;
            }
            dataReaderMap.Add(extenstion, reader);
            return true;
        }


        public bool RegisterDataWriter(string extenstion, IDataWriter writer)
        {
            if (dataWriterMap.ContainsKey(extenstion))
            {
                return false;
            }
            dataWriterMap.Add(extenstion, writer);
            return true;
        }

        public bool RegisterAreaReader(string extenstion, IAreaReader reader)
        {
            if (areaReaderMap.ContainsKey(extenstion))
            {
                return false;
            }
            areaReaderMap.Add(extenstion, reader);
            return true;
        }


        public bool RegisterAreaWriter(string extenstion, IAreaWriter writer)
        {
            if (areaWriterMap.ContainsKey(extenstion))
            {
                return false;
            }
            areaWriterMap.Add(extenstion, writer);
            return true;
        }


        /// <summary>
        /// Unlike ReadSample, this does not trim the path. The samples list is passed by ref, so
        /// the reader can replace the list the caller holds.
        /// </summary>
        public bool ReadArea(ref List<Sample> samples, string filePath)
        {
            var extension = System.IO.Path.GetExtension(filePath);
            if (areaReaderMap.TryGetValue(extension, out var reader))
            {
                return reader.ReadArea(ref samples, filePath);
            }
            return false;
        }

        public bool WriteArea(List<Sample> samples, string filePath)
        {
            var extension = System.IO.Path.GetExtension(filePath);
            if (areaWriterMap.TryGetValue(extension, out var writer))
            {
                writer.WriteArea(samples, filePath);
                // true means that a writer was found; WriteArea returns no result and passes a
                // failed save on as an exception.
                return true;
            }
            return false;
        }
    }
}
