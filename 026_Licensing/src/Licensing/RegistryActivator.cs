/*
 * Keeps a license record as a UTF-8 byte array in the default value of a registry subkey, whose
 * path is built from the hive and IsolatedFileName. The record is read, written and removed under
 * one hive/view pair, and under a second pair as well when the OS is 64-bit. TryLoad fills
 * Content. The settings properties then reach it through GetSetting and LoadSettings, which goes
 * through ParseData. The constructor derives isEnabled and displayName from a separately stored,
 * RSA-decrypted value and hooks StatusChanged to set request timeouts. Most hives, views, sizes
 * and boolean results come from BlobReader.ReadInt32 rather than literals, so which branch yields
 * true depends on that data.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Text;

namespace Licensing
{
    internal partial class RegistryActivator : LicenseManager2
    {
        /// <summary>
        /// The decrypted text picks which stored flag becomes isEnabled. It also builds displayName
        /// by placing the text between two table strings, and displayName stays empty when the text
        /// is null or empty. The StatusChanged subscription is removed only by
        /// ReleaseResources(true).
        /// </summary>
        public RegistryActivator()
        {
            // The as cast gives null instead of throwing when the stored value is not a byte
            // array.
            byte[] array = TimestampCodec.ReadRegistryValue("", StringTable.GetString(420)) as byte[];
            string text = TimestampCodec.RsaDecryptToText(array);
            if (!string.IsNullOrEmpty(text))
            {
                this.isEnabled = (BlobReader.ReadInt32(1436) != 0);
                this.displayName = StringTable.GetString(3215) + text + StringTable.GetString(3230);
            }
            else
            {
                this.isEnabled = (BlobReader.ReadInt32(1440) != 0);
                this.displayName = string.Empty;
            }
            this.Identifier = StringTable.GetString(3257);
            this.StatusChanged += this.OnWebRequest;
        }

        /// <summary>
        /// Runs for each StatusChanged event and overwrites the request's timeout with a stored
        /// number, so any timeout set earlier on that request is replaced.
        /// </summary>
        private void OnWebRequest(object sender, WebRequestEventArgs e)
        {
            e.Request.Timeout = BlobReader.ReadInt32(1064);
        }

        /// <summary>
        /// Returns null when the subkey is absent, when it has no values, or when any exception
        /// occurs. If values exist but the default one is missing, the cast yields null and
        /// Encoding.GetString throws ArgumentNullException, which the empty catch turns into null.
        /// </summary>
        private string ReadValue(RegistryHive hive, RegistryView view)
        {
            string text = TimestampCodec.BuildRegistryPath(hive, IsolatedFileName);
            string result = null;
            try
            {
                using (RegistryKey registryKey = RegistryKey.OpenBaseKey(hive, view))
                {
                    using (RegistryKey registryKey2 = registryKey.OpenSubKey(text))
                    {
                        if (registryKey2 != null && registryKey2.ValueCount != 0)
                        {
                            result = Encoding.UTF8.GetString((byte[])registryKey2.GetValue(""));
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// The result comes from one stored flag when the write throws and from another when it
        /// completes, so callers compare it against those values rather than assuming true means
        /// success.
        /// </summary>
        private bool WriteValue(RegistryHive hive, RegistryView view)
        {
            string subKey = TimestampCodec.BuildRegistryPath(hive, IsolatedFileName);
            try
            {
                using (RegistryKey registryKey = RegistryKey.OpenBaseKey(hive, view))
                {
                    // If CreateSubKey returns null, SetValue throws and the outer catch supplies
                    // the result. The finally block disposes the key on both paths.
                    RegistryKey registryKey2 = registryKey.CreateSubKey(subKey);
                    try
                    {
                        registryKey2.SetValue("", Encoding.UTF8.GetBytes(this.Content));
                    }
                    finally
                    {
                        if (registryKey2 != null)
                        {
                            registryKey2.Dispose();
                        }
                    }
                }
            }
            catch
            {
                return BlobReader.ReadInt32(1068) != 0;
            }
            return BlobReader.ReadInt32(1072) != 0;
        }

        /// <summary>
        /// OpenSubKey returns null for a missing key, and DeleteValue on it then throws inside the
        /// try, so removing an absent record is silent. BuildRegistryPath runs outside the try, so
        /// its exceptions reach the caller.
        /// </summary>
        private void RemoveValue(RegistryHive hive, RegistryView view)
        {
            string subKey = TimestampCodec.BuildRegistryPath(hive, IsolatedFileName);
            try
            {
                using (RegistryKey registryKey = RegistryKey.OpenBaseKey(hive, view))
                {
                    RegistryKey registryKey2 = registryKey.OpenSubKey(subKey, BlobReader.ReadInt32(1076) != 0);
                    try
                    {
                        registryKey2.DeleteValue("", BlobReader.ReadInt32(1080) != 0);
                    }
                    finally
                    {
                        if (registryKey2 != null)
                        {
                            registryKey2.Dispose();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The second hive/view pair is read only when the first gave null and the OS is 64-bit. An
        /// empty string from the first pair does not trigger the second read. Content keeps
        /// whatever was read, including null or "", and both null and "" lead to the same result.
        /// </summary>
        public override bool TryLoad()
        {
            this.Content = this.ReadValue((RegistryHive)BlobReader.ReadInt32(1084), (RegistryView)BlobReader.ReadInt32(1088));
            if (this.Content == null && Environment.Is64BitOperatingSystem)
            {
                this.Content = this.ReadValue((RegistryHive)BlobReader.ReadInt32(1092), (RegistryView)BlobReader.ReadInt32(1096));
            }
            if (this.Content != null && this.Content != "")
            {
                return BlobReader.ReadInt32(1100) != 0;
            }
            return BlobReader.ReadInt32(1104) != 0;
        }

        /// <summary>
        /// Both writes are attempted independently, so a failed first write does not skip the
        /// second. The flag starts from one stored value, and each failed write overwrites it with
        /// a failure value, so the last failure decides the result.
        /// </summary>
        public override bool TrySave()
        {
            bool flag = BlobReader.ReadInt32(1108) != 0;
            if (!this.WriteValue((RegistryHive)BlobReader.ReadInt32(1112), (RegistryView)BlobReader.ReadInt32(1116)))
            {
                flag = (BlobReader.ReadInt32(1120) != 0);
            }
            if (Environment.Is64BitOperatingSystem && !this.WriteValue((RegistryHive)BlobReader.ReadInt32(1124), (RegistryView)BlobReader.ReadInt32(1128)))
            {
                flag = (BlobReader.ReadInt32(1132) != 0);
            }
            return flag;
        }

        /// <summary>
        /// The first pair of removals runs only when the process is elevated. The second pair runs
        /// regardless of elevation.
        /// </summary>
        public override bool Deactivate()
        {
            if (TimestampCodec.IsRunningAsAdministrator())
            {
                this.RemoveValue((RegistryHive)BlobReader.ReadInt32(1136), (RegistryView)BlobReader.ReadInt32(1140));
                if (Environment.Is64BitOperatingSystem)
                {
                    this.RemoveValue((RegistryHive)BlobReader.ReadInt32(1144), (RegistryView)BlobReader.ReadInt32(1148));
                }
            }
            // RemoveValue swallows registry errors itself, so this catch sees only exceptions
            // raised outside its try, such as from building the path.
            try
            {
                this.RemoveValue((RegistryHive)BlobReader.ReadInt32(1152), (RegistryView)BlobReader.ReadInt32(1156));
                if (Environment.Is64BitOperatingSystem)
                {
                    this.RemoveValue((RegistryHive)BlobReader.ReadInt32(1160), (RegistryView)BlobReader.ReadInt32(1164));
                }
            }
            catch
            {
                return BlobReader.ReadInt32(1168) != 0;
            }
            return BlobReader.ReadInt32(1172) != 0;
        }

        /// <summary>
        /// The key path is built once from a stored hive and keyName and then created under up to
        /// two hive/view pairs. An exception in the first creation skips the second and returns the
        /// catch result.
        /// </summary>
        public override bool CreateKey(string keyName)
        {
            string subKey = TimestampCodec.BuildKeyPath((RegistryHive)BlobReader.ReadInt32(1176), keyName);
            try
            {
                using (RegistryKey registryKey = RegistryKey.OpenBaseKey((RegistryHive)BlobReader.ReadInt32(1180), (RegistryView)BlobReader.ReadInt32(1184)))
                {
                    RegistryKey registryKey2 = registryKey.CreateSubKey(subKey);
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    using (RegistryKey registryKey3 = RegistryKey.OpenBaseKey((RegistryHive)BlobReader.ReadInt32(1188), (RegistryView)BlobReader.ReadInt32(1192)))
                    {
                        RegistryKey registryKey4 = registryKey3.CreateSubKey(subKey);
                    }
                }
            }
            catch
            {
                return BlobReader.ReadInt32(1196) != 0;
            }
            return BlobReader.ReadInt32(1200) != 0;
        }

        /// <summary>
        /// DeleteSubKey's throw-on-missing flag is stored data. If it is set and the key is absent
        /// in the first view, the exception skips the 64-bit deletion entirely.
        /// </summary>
        public override bool DeleteKey(string keyName)
        {
            string subKey = TimestampCodec.BuildKeyPath((RegistryHive)BlobReader.ReadInt32(1204), keyName);
            try
            {
                using (RegistryKey registryKey = RegistryKey.OpenBaseKey((RegistryHive)BlobReader.ReadInt32(1208), (RegistryView)BlobReader.ReadInt32(1212)))
                {
                    registryKey.DeleteSubKey(subKey, BlobReader.ReadInt32(1216) != 0);
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    using (RegistryKey registryKey2 = RegistryKey.OpenBaseKey((RegistryHive)BlobReader.ReadInt32(1220), (RegistryView)BlobReader.ReadInt32(1224)))
                    {
                        registryKey2.DeleteSubKey(subKey, BlobReader.ReadInt32(1228) != 0);
                    }
                }
            }
            catch
            {
                return BlobReader.ReadInt32(1232) != 0;
            }
            return BlobReader.ReadInt32(1236) != 0;
        }

        /// <summary>
        /// The flag starts from a stored value and is overwritten when a lookup finds no subkey. An
        /// exception in a lookup leaves the flag as it was.
        /// </summary>
        public override bool KeyExists(string keyName)
        {
            string subKey = TimestampCodec.BuildKeyPath((RegistryHive)BlobReader.ReadInt32(1240), keyName);
            bool flag = BlobReader.ReadInt32(1244) != 0;
            try
            {
                using (RegistryKey registryKey = RegistryKey.OpenBaseKey((RegistryHive)BlobReader.ReadInt32(1248), (RegistryView)BlobReader.ReadInt32(1252)))
                {
                    using (RegistryKey registryKey2 = registryKey.OpenSubKey(subKey))
                    {
                        if (registryKey2 == null)
                        {
                            flag = (BlobReader.ReadInt32(1256) != 0);
                        }
                    }
                }
            }
            catch
            {
            }
            if (Environment.Is64BitOperatingSystem)
            {
                try
                {
                    // The second view is checked only on 64-bit systems and only while the flag is
                    // still true after the first lookup.
                    if (flag)
                    {
                        using (RegistryKey registryKey3 = RegistryKey.OpenBaseKey((RegistryHive)BlobReader.ReadInt32(1260), (RegistryView)BlobReader.ReadInt32(1264)))
                        {
                            using (RegistryKey registryKey4 = registryKey3.OpenSubKey(subKey))
                            {
                                if (registryKey4 == null)
                                {
                                    flag = (BlobReader.ReadInt32(1268) != 0);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return flag;
        }

        internal bool IsEnabled4
        {
            get
            {
                return this.isEnabled;
            }
        }

        /// <summary>
        /// Calls ClearCache before each read of State, so this getter has that side effect every
        /// time it is read, including from IsExpired2.
        /// </summary>
        internal ErrorKey Status
        {
            get
            {
                this.ClearCache();
                return this.State;
            }
        }

        /// <summary>
        /// Requires both CheckLoaded and a stored checksum equal to a freshly computed one. An
        /// exception from either call yields the catch value instead of propagating.
        /// </summary>
        internal bool IsLicensed2
        {
            get
            {
                try
                {
                    if (this.CheckLoaded() && this.Checksum == this.ComputeChecksum())
                    {
                        return BlobReader.ReadInt32(1272) != 0;
                    }
                    return BlobReader.ReadInt32(1276) != 0;
                }
                catch
                {
                    return BlobReader.ReadInt32(1280) != 0;
                }
            }
        }

        internal bool IsHostEnabled
        {
            get
            {
                // Only the setting side is lowered before comparing, so the table string is
                // matched exactly as stored. A missing setting comes back as "" and takes the
                // second branch.
                if (this.GetSetting(StringTable.GetString(2936)).ToLower() == StringTable.GetString(2957))
                {
                    return BlobReader.ReadInt32(1284) != 0;
                }
                return BlobReader.ReadInt32(1288) != 0;
            }
        }

        internal bool IsRuntimeCheckPassed
        {
            get
            {
                // Verify receives a stored argument; the two results come from separate stored
                // flags.
                if (this.Verify(BlobReader.ReadInt32(1292)))
                {
                    return BlobReader.ReadInt32(1296) != 0;
                }
                return BlobReader.ReadInt32(1300) != 0;
            }
        }

        internal bool IsDevelopmentMode
        {
            get
            {
                // Uses the same comparison string as IsHostEnabled, with a different setting name.
                if (this.GetSetting(StringTable.GetString(2966)).ToLower() == StringTable.GetString(2957))
                {
                    return BlobReader.ReadInt32(1304) != 0;
                }
                return BlobReader.ReadInt32(1308) != 0;
            }
        }

        internal bool IsTestMode
        {
            get
            {
                // Same comparison pattern and string as IsDevelopmentMode, read from another
                // setting.
                if (this.GetSetting(StringTable.GetString(2987)).ToLower() == StringTable.GetString(2957))
                {
                    return BlobReader.ReadInt32(1312) != 0;
                }
                return BlobReader.ReadInt32(1316) != 0;
            }
        }

        internal string ServerAddress
        {
            get
            {
                return this.GetSetting(StringTable.GetString(3028));
            }
        }

        internal int RetryCount
        {
            get
            {
                int result;
                // Falls back to a stored default when the setting is missing (GetSetting gives "",
                // which fails TryParse) or not an integer. For example, "3" gives 3, while "three"
                // gives the default.
                return int.TryParse(this.GetSetting(StringTable.GetString(3047)), out result) ? result : BlobReader.ReadInt32(1320);
            }
        }

        internal DateTime ExpiryDate
        {
            get
            {
                // Splits the setting on separators built from stored data. The date is built only
                // when the part count matches a stored count; otherwise, or for an empty setting,
                // DateTime.MinValue is returned.
                string text = this.GetSetting(StringTable.GetString(3064));
                if (!string.IsNullOrEmpty(text))
                {
                    char[] separators = new char[BlobReader.ReadInt32(1324)];
                    separators[BlobReader.ReadInt32(1328)] = (char)BlobReader.ReadInt32(1332);
                    string[] array = text.Split(separators);
                    if (array.Length == BlobReader.ReadInt32(1336))
                    {
                        int year;
                        // Each unparsable part falls back to the matching part of
                        // DateTime.MinValue. For example, a year part of "x" becomes year 1 with
                        // the parsed month and day. Parsed values are passed to new DateTime
                        // unchanged, so its range rules apply.
                        if (!int.TryParse(array[BlobReader.ReadInt32(1340)], out year))
                        {
                            year = DateTime.MinValue.Year;
                        }
                        int month;
                        if (!int.TryParse(array[BlobReader.ReadInt32(1344)], out month))
                        {
                            month = DateTime.MinValue.Month;
                        }
                        int day;
                        if (!int.TryParse(array[BlobReader.ReadInt32(1348)], out day))
                        {
                            day = DateTime.MinValue.Day;
                        }
                        return new DateTime(year, month, day);
                    }
                    return DateTime.MinValue;
                }
                return DateTime.MinValue;
            }
        }

        internal bool IsExpired2
        {
            get
            {
                // Reads IsLicensed2 first, so Status, and its ClearCache call, runs only when that
                // check holds. The Status value is compared as an integer against stored data.
                if (this.IsLicensed2 && (int)this.Status == BlobReader.ReadInt32(1352))
                {
                    return BlobReader.ReadInt32(1356) != 0;
                }
                return BlobReader.ReadInt32(1360) != 0;
            }
        }

        /// <summary>
        /// Returns "" for a missing key, a null value, or any exception from LoadSettings. A value
        /// that is present but not a string comes back as null through the as cast.
        /// </summary>
        private string GetSetting(string settingName)
        {
            try
            {
                Hashtable hashtable = this.LoadSettings();
                if (hashtable.ContainsKey(settingName))
                {
                    object obj = hashtable[settingName];
                    if (obj != null)
                    {
                        return obj as string;
                    }
                    return "";
                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Detaches OnWebRequest only when disposing is true. TryCreateInstance passes false, so
        /// the handler stays attached on that path.
        /// </summary>
        protected internal override void ReleaseResources(bool disposing = false)
        {
            if (disposing)
            {
                this.StatusChanged -= this.OnWebRequest;
            }
            base.ReleaseResources(disposing);
        }

        internal Hashtable LoadSettings()
        {
            // Calls ParseData on every call and keeps no result here, so each settings getter
            // triggers a fresh parse.
            return this.ParseData(StringTable.GetString(3093));
        }

        internal void ApplyDisplayName()
        {
            // When isEnabled is set, Notes gets displayName, which is empty if the decrypted value
            // was empty. Otherwise Notes gets a fixed table string.
            if (this.isEnabled)
            {
                this.Notes = this.displayName;
                return;
            }
            this.Notes = StringTable.GetString(3096);
        }

        internal void ClearDisplayName()
        {
            this.Notes = string.Empty;
        }

        /// <summary>
        /// A non-null probe result selects one state and null selects the other. Both are cast from
        /// stored integers, so no member name appears in the code.
        /// </summary>
        internal RegistryActivator.ActivationState GetActivationState()
        {
            if (this.TryRunProbe() != null)
            {
                return (RegistryActivator.ActivationState)BlobReader.ReadInt32(1364);
            }
            return (RegistryActivator.ActivationState)BlobReader.ReadInt32(1368);
        }

        internal byte[] BuildBuffer()
        {
            // The loop bounds and step are re-read from BlobReader on every iteration. The end
            // bound is inclusive, so it must be less than the array length. Indices the loop skips
            // stay zero.
            byte[] array = new byte[BlobReader.ReadInt32(1372)];
            if (this.IsLicensed())
            {
                for (int i = BlobReader.ReadInt32(1376); i <= BlobReader.ReadInt32(1388); i += BlobReader.ReadInt32(1384))
                {
                    array[i] = (byte)BlobReader.ReadInt32(1380);
                }
            }
            else
            {
                // Each visited index is passed to Verify, and the outcome selects one of two
                // stored byte values for that slot.
                for (int j = BlobReader.ReadInt32(1392); j <= BlobReader.ReadInt32(1408); j += BlobReader.ReadInt32(1404))
                {
                    array[j] = (byte)(this.Verify(j) ? BlobReader.ReadInt32(1400) : BlobReader.ReadInt32(1396));
                }
            }
            return array;
        }

        internal static byte[] CreateRandomBytes()
        {
            // A new Random is seeded from the clock on each call, so calls made in quick
            // succession can produce identical arrays. The upper bound of Next is exclusive.
            Random random = new Random();
            byte[] array = new byte[BlobReader.ReadInt32(1412)];
            // Unlike BuildBuffer, the end bound here is exclusive.
            for (int i = BlobReader.ReadInt32(1416); i < BlobReader.ReadInt32(1432); i += BlobReader.ReadInt32(1428))
            {
                array[i] = (byte)random.Next(BlobReader.ReadInt32(1420), BlobReader.ReadInt32(1424));
            }
            return array;
        }

        /// <summary>
        /// Returns null when TryLoad reports failure, after releasing the instance without
        /// detaching its handler.
        /// </summary>
        internal static RegistryActivator TryCreateInstance()
        {
            RegistryActivator activator = new RegistryActivator();
            if (activator.TryLoad())
            {
                return activator;
            }
            activator.ReleaseResources(false);
            return null;
        }

        internal const int ProbeLimit = 2040;

        /// <summary>
        /// Set only in the constructor, from the branch chosen by the decrypted text.
        /// </summary>
        private readonly bool isEnabled;

        /// <summary>
        /// Empty when the decrypted text was null or empty.
        /// </summary>
        private readonly string displayName;

        /// <summary>
        /// Apart from the two composite members, each value is a single bit.
        /// </summary>
        [Flags]
        internal enum ActivationFlags
        {
            NoFlags = 0,
            Flag1 = 1,
            Flag2 = 2,
            Flag4 = 4,
            Flag8 = 8,
            Flag16 = 16,
            Flag32 = 32,
            Flag64 = 64,
            Flag128 = 128,
            Flag256 = 256,
            Flag512 = 512,
            Flag1024 = 1024,
            Flag2048 = 2048,
            Flag4096 = 4096,
            Flag8192 = 8192,
            Flag16384 = 16384,
            /// <summary>
            /// 26500 is 16384 + 8192 + 1024 + 512 + 256 + 128 + 4, so it combines seven single-bit
            /// members.
            /// </summary>
            CombinedFlags = 26500,
            Flag32768 = 32768,
            Flag65536 = 65536,
            Flag131072 = 131072,
            Flag262144 = 262144,
            Flag524288 = 524288,
            Flag1048576 = 1048576,
            Flag2097152 = 2097152,
            Flag4194304 = 4194304,
            Flag8388608 = 8388608,
            Flag16777216 = 16777216,
            Flag33554432 = 33554432,
            Flag67108864 = 67108864,
            /// <summary>
            /// 134217725 is every bit from 1 through 67108864 (which total 134217727) minus 2, so
            /// it includes every single-bit member except Flag2.
            /// </summary>
            AllFlags = 134217725
        }

        /// <summary>
        /// The members take the default values 0, 1 and 2, which GetActivationState reaches through
        /// casts of stored integers.
        /// </summary>
        internal enum ActivationState
        {
            None,
            Pending,
            Active
        }
    }
}
