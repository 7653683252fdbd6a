/*
 * Keeps string settings as one "Key=value" line each in a Settings file inside the user's
 * domain-scoped isolated store. AddSetting first checks for the key through the private Contains
 * extension and, when found, rewrites the file without it through RemoveSetting before appending
 * the new line, so the key ends up on one line. GetSetting scans lines in order and returns the
 * value from the first match. Each method catches only SerializationException, printing its
 * message to standard error.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

namespace EvtaTix.Ascent.Common.Utility
{
    public static class IsolatedStorageHelper
    {
        private const string StorageFileName = "Settings";

        public static void AddSetting(Enums.IsolatedStorageKey key, string value)
        {
            try
            {
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForDomain())
                {
                    // Contains opens the file with OpenOrCreate, so on a first call it creates an
                    // empty Settings file and returns false.
                    if (isoFile.Contains(key))
                    {
                        RemoveSetting(key);
                    }
                    // Append writes after the existing lines; adding "Theme=dark" to a file
                    // holding "Lang=en" leaves two lines.
                    using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(StorageFileName, FileMode.Append, isoFile))
                    {
                        using (StreamWriter writer = new StreamWriter(isoStream))
                        {
                            writer.WriteLine(key.ToString() + "=" + value);
                        }
                    }
                }
            }
            catch (System.Runtime.Serialization.SerializationException ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
        }

        public static string GetSetting(Enums.IsolatedStorageKey key)
        {
            try
            {
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForDomain())
                {
                    using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(StorageFileName, FileMode.OpenOrCreate, isoFile))
                    {
                        using (StreamReader reader = new StreamReader(isoStream))
                        {
                            string tmp = reader.ReadLine();
                            while (tmp != null)
                            {
                                // A line matches when the key name followed by '=' appears
                                // anywhere in it, not only at its start.
                                if (tmp.Contains(key.ToString() + "="))
                                {
                                    // Takes the text after the first '=' in the line, so
                                    // "Theme=a=b" yields "a=b" and "Theme=" yields an empty
                                    // string.
                                    return tmp.Substring(tmp.IndexOf('=') + 1); // +1 to get everything past "="
                                }
                                tmp = reader.ReadLine();
                            }
                        }
                    }
                }
            }
            catch (System.Runtime.Serialization.SerializationException ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
            // Reached when no line matches, when the file is empty, or after a
            // SerializationException was caught.
            return null;
        }

        public static void RemoveSetting(Enums.IsolatedStorageKey key)
        {
            try
            {
                // Kept lines are held in memory because the store is removed before they are
                // written back.
                List<string> readInLines = new List<string>();
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForDomain())
                {
                    using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(StorageFileName, FileMode.OpenOrCreate, isoFile))
                    {
                        using (StreamReader reader = new StreamReader(isoStream))
                        {
                            string tmp = reader.ReadLine();
                            while (tmp != null)
                            {
                                // Every matching line is dropped, including duplicates of the same
                                // key.
                                if (!tmp.Contains(key.ToString() + "="))
                                {
                                    readInLines.Add(tmp);
                                }
                                tmp = reader.ReadLine();
                            }
                        }
                    }
                    // IsolatedStorageFile.Remove deletes the whole store for this scope, not just
                    // the Settings file, so the kept lines go into a new store opened below.
                    isoFile.Remove();
                }
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForDomain())
                {
                    using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(StorageFileName, FileMode.Append, isoFile))
                    {
                        using (StreamWriter writer = new StreamWriter(isoStream))
                        {
                            foreach (string line in readInLines)
                            {
                                writer.WriteLine(line);
                            }
                        }
                    }
                }
            }
            catch (System.Runtime.Serialization.SerializationException ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Reads through the store handle passed in by AddSetting rather than opening its own
        /// store.
        /// </summary>
        private static bool Contains(this IsolatedStorageFile f, Enums.IsolatedStorageKey key)
        {
            try
            {
                using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(StorageFileName, FileMode.OpenOrCreate, f))
                {
                    using (StreamReader reader = new StreamReader(isoStream))
                    {
                        string tmp = reader.ReadLine();
                        while (tmp != null)
                        {
                            if (tmp.Contains(key.ToString() + "="))
                            {
                                return true;
                            }
                            tmp = reader.ReadLine();
                        }
                    }
                }
            }
            catch (System.Runtime.Serialization.SerializationException ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
            return false;
        }
    }
}
