/*
 * Works out where the saved license state lives and how license text is encoded. It builds and
 * caches three locations: a file path next to the executable, a registry key path, and an isolated
 * storage file name. Deactivate removes the state from whichever location CurrentKind matches. The
 * Identifier setter decodes a Base64 key into KeyData and Domain and then reloads the license; the
 * registry path and isolated file name are built from Domain, and the hashed-cipher mode of
 * Encrypt and Decrypt uses KeyData. The other members answer licensing queries from the loaded
 * state or run an ActivationForm, with most constants read from BlobReader at fixed offsets.
 */
#pragma warning disable 1591
using System;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Licensing
{
    internal partial class LicenseManager2
    {
        #region Misc private methods

        /// <summary>
        /// Removes the saved license state.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public virtual bool Deactivate()
        {
            // b is the result and starts as a BlobReader boolean; only a successful file or
            // registry deletion replaces it, so a branch that finds nothing leaves this starting
            // value.
            bool b = BlobReader.ReadInt32(14404) != 0;

            // The outer catch stores any escaping exception in Errors, so Deactivate reports
            // failure through Errors and its result rather than by throwing.
            try
            {
                // If file exists. must delete it.
                if ((int)CurrentKind == BlobReader.ReadInt32(14408))
                {
                    // Errors while checking or deleting the file are swallowed: b stays unchanged
                    // and nothing is added to Errors.
                    try
                    {
                        if (File.Exists(FilePath))
                        {
                            File.Delete(FilePath);
                            b = BlobReader.ReadInt32(14412) != 0;
                        }
                    }
                    catch
                    {
                    }
                }

                if ((int)CurrentKind == BlobReader.ReadInt32(14416))
                {
                    RegistryKey key = null;
                    string name = null;
                    // The walk starts at the full RegistryKeyPath and moves to each parent from
                    // GetParentKey until a deletion sets b or GetParentKey returns null.
                    string sKey = RegistryKeyPath;

                    do
                    {
                        try
                        {
                            // OpenRegistryKey replaces key with the opened or created subkey and
                            // sets name to the part after the last separator; the write flag comes
                            // from BlobReader.
                            if (OpenRegistryKey(ref key, ref name, sKey, BlobReader.ReadInt32(14420) != 0))
                            {
                                // key now holds the subkey returned by OpenRegistryKey, and the
                                // using block disposes it.
                                using (key)
                                {
                                    key.DeleteValue(name, BlobReader.ReadInt32(14424) != 0);
                                    b = BlobReader.ReadInt32(14428) != 0;
                                    Errors[(ErrorKey)BlobReader.ReadInt32(14432)] = null;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure at one level is recorded but does not end the loop, so the
                            // parent key is still tried.
                            Errors[(ErrorKey)BlobReader.ReadInt32(14436)] = ex;
                        }

                        if (b)
                        {
                            break;
                        }

                        sKey = GetParentKey(sKey);

                    } while (sKey != null);
                }

                if ((int)CurrentKind == BlobReader.ReadInt32(14440))
                {
                    // The name comes from the IsolatedFileName cache, which is built from Domain
                    // on first use.
                    string path = IsolatedFileName;

                    string sNew = path;
                    // The trim set's length and its two characters all come from BlobReader, and
                    // Trim removes them from both ends of the name.
                    char[] trimChars = new char[BlobReader.ReadInt32(14444)];
                    trimChars[BlobReader.ReadInt32(14448)] = (char)BlobReader.ReadInt32(14452);
                    trimChars[BlobReader.ReadInt32(14456)] = (char)BlobReader.ReadInt32(14460);
                    sNew = path.Trim(trimChars);

                    try
                    {
                        // The store scope and the FileMode used to open the stream both come from
                        // BlobReader; nothing is written, b is not changed in this branch, and
                        // failures are swallowed.
                        using (IsolatedStorageFile store =
                            IsolatedStorageFile.GetStore(
                                (IsolatedStorageScope)BlobReader.ReadInt32(14464),
                                (Type)null, (Type)null))
                        {
                            using (IsolatedStorageFileStream stream =
                                    new IsolatedStorageFileStream(sNew,
                                    (FileMode)BlobReader.ReadInt32(14468), store))
                            {
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // A CurrentKind of 0 records an InvalidOperationException with a StringTable
                // message instead of throwing.
                if ((int)CurrentKind == 0)
                {
                    Errors[(ErrorKey)BlobReader.ReadInt32(14472)] =
                        new InvalidOperationException(StringTable.GetString(21126));
                }
            }
            catch (Exception ex_4)
            {
                Errors[(ErrorKey)BlobReader.ReadInt32(14476)] = ex_4;
            }

            return b;
        }

        /// <summary>
        /// Builds the path from the executable's directory and file name. For example, an
        /// executable at C:\App\Tool.exe gives C:\App\Tool plus the suffix string from StringTable.
        /// </summary>
        private string BuildLicenseFilePath()
        {
            try
            {
                string sPath = Application.ExecutablePath;
                string sFile = Path.GetFileNameWithoutExtension(sPath);
                sPath = Path.GetDirectoryName(sPath);

                sPath = Path.Combine(sPath, sFile + StringTable.GetString(21380));

                return sPath;
            }
            catch
            {
            }

            // An empty result is not cached as a value, because FilePath rebuilds whenever its
            // cache is null or empty.
            return string.Empty;
        }

        /// <summary>
        /// Wraps the GUID parsed from Domain in a prefix and a suffix from StringTable; if Domain
        /// cannot be parsed, the result is an empty string.
        /// </summary>
        private string BuildRegistryKeyPath()
        {
            try
            {
                string sGuid = TextUtil.ParseGuid(Domain);
                sGuid = StringTable.GetString(21397) + sGuid + StringTable.GetString(21420);
                return sGuid;
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// License file path.
        /// </summary>
        public string FilePath
        {
            get
            {
                // The path is built lazily and rebuilt while the cache stays empty, so a failed
                // build is retried on every read.
                if (LicenseFilePathCache == null || LicenseFilePathCache.Length == 0)
                {
                    LicenseFilePathCache = BuildLicenseFilePath();
                }

                return LicenseFilePathCache;
            }
            // Setting null or empty makes the next get compute the default path again.
            set { LicenseFilePathCache = value; }
        }

        public string Company
        {
            get { return LabelValue; }
            set { LabelValue = value; }
        }

        #endregion
        #region RegistryKey

        /// <summary>
        /// Opens or creates the registry key of the given path.
        /// </summary>
        /// <param name="keyMain"></param>
        /// <param name="sName"></param>
        /// <param name="sKeyPath"></param>
        /// <param name="bWrite"></param>
        /// <returns></returns>
        private bool OpenRegistryKey(ref RegistryKey keyMain, ref string sName,
            string sKeyPath, bool bWrite)
        {
            // The path must contain the BlobReader separator character, otherwise this throws
            // before anything else is done.
            int nIndex = sKeyPath.LastIndexOf((char)BlobReader.ReadInt32(14480));
            if (nIndex == BlobReader.ReadInt32(14484))
            {
                throw new Exception(StringTable.GetString(21451));
            }

            // The value name is split off at the last separator; the key path keeps everything
            // before that separator.
            int nNameIndex = sKeyPath.LastIndexOf((char)BlobReader.ReadInt32(14488));
            if (nNameIndex == BlobReader.ReadInt32(14492))
            {
                sName = string.Empty;
            }
            else
            {
                sName = sKeyPath.Substring(nNameIndex + BlobReader.ReadInt32(14496));
                sKeyPath = sKeyPath.Substring(BlobReader.ReadInt32(14500), nNameIndex);
            }

            // Each hive accepts two prefix spellings from StringTable; the prefix is cut off by a
            // length from BlobReader, and an unknown prefix throws.
            if (sKeyPath.StartsWith(StringTable.GetString(21613)) ||
                sKeyPath.StartsWith(StringTable.GetString(21622)))
            {
                keyMain = Registry.LocalMachine;
                sKeyPath = sKeyPath.Substring(BlobReader.ReadInt32(14504));
            }
            else if (sKeyPath.StartsWith(StringTable.GetString(21659)) ||
                sKeyPath.StartsWith(StringTable.GetString(21668)))
            {
                keyMain = Registry.ClassesRoot;
                sKeyPath = sKeyPath.Substring(BlobReader.ReadInt32(14508));
            }
            else if (sKeyPath.StartsWith(StringTable.GetString(21703)) ||
                sKeyPath.StartsWith(StringTable.GetString(21712)))
            {
                keyMain = Registry.CurrentUser;
                sKeyPath = sKeyPath.Substring(BlobReader.ReadInt32(14512));
            }
            else if (sKeyPath.StartsWith(StringTable.GetString(21747)) ||
                sKeyPath.StartsWith(StringTable.GetString(21754)))
            {
                keyMain = Registry.Users;
                sKeyPath = sKeyPath.Substring(BlobReader.ReadInt32(14516));
            }
            else
            {
                throw new Exception(StringTable.GetString(21775));
            }

            // Writing creates missing subkeys, while reading opens an existing subkey with a
            // writable flag from BlobReader. Either way the opened key replaces the hive in
            // keyMain and the caller must dispose it.
            if (bWrite)
            {
                keyMain = keyMain.CreateSubKey(sKeyPath);
            }
            else
            {
                keyMain = keyMain.OpenSubKey(sKeyPath, BlobReader.ReadInt32(14520) != 0);
            }

            // A subkey that cannot be opened becomes an exception, so a normal return always
            // leaves keyMain set.
            if (keyMain == null)
            {
                throw new Exception(StringTable.GetString(21951));
            }

            return BlobReader.ReadInt32(14524) != 0;
        }

        /// <summary>
        /// Registry path.
        /// </summary>
        public string RegistryKeyPath
        {
            get
            {
                // The registry path is cached in CompanyName and built from Domain only while that
                // field is null or empty.
                if (CompanyName == null || CompanyName.Length == 0)
                {
                    CompanyName = BuildRegistryKeyPath();
                }

                return CompanyName;
            }
            set { CompanyName = value; }
        }

        #endregion
        #region IsoFilePath

        /// <summary>
        /// Isolated storage file name.
        /// </summary>
        public string IsolatedFileName
        {
            get
            {
                // The isolated storage name is cached in MachineName and built lazily in the same
                // way as the other paths.
                if (MachineName == null || MachineName.Length == 0)
                {
                    MachineName = ComputeStoreFileName();
                }

                return MachineName;
            }
            set { MachineName = value; }
        }

        /// <summary>
        /// The file name is the GUID parsed from Domain, or empty if parsing throws.
        /// </summary>
        private string ComputeStoreFileName()
        {
            try
            {
                string s = TextUtil.ParseGuid(Domain);

                return s;
            }
            catch
            {
            }

            return string.Empty;
        }

        #endregion
        #region Setters/getters

        /// <summary>
        /// Signed license.
        /// </summary>
        public string Identifier
        {
            get
            {
                return Domain;
            }

            set
            {
                // Empty input is rejected before any state is reset, so an invalid call leaves the
                // current license untouched.
                if (TextUtil.IsEmpty(value))
                {
                    throw new ArgumentException(StringTable.GetString(22119));
                }

                // Reset the license.
                LastError = (ErrorKey)BlobReader.ReadInt32(14528);
                // Error state, license info and Errors are cleared before decoding, so a later
                // failure leaves a reset license.
                LoadStatus = (ErrorSource)BlobReader.ReadInt32(14532);
                ClearLicenseInfo();

                Errors.Clear();

                try
                {
                    if (value == null)
                    {
                        value = string.Empty;
                    }

                    value = value.Trim();
                    // Text that is not valid Base64 throws here; the catch below wraps the error,
                    // and Domain keeps its old value because it is assigned only after decoding.
                    byte[] byData = Convert.FromBase64String(value);

                    if (!TextUtil.IsEmpty((Array)byData))
                    {
                        // Unless DisableTransform is set, the Professional edition inverts the
                        // bytes and the Enterprise edition reverses their order; other editions
                        // keep them as decoded.
                        if (!DisableTransform)
                        {
                            if (IsProfessional)
                            {
                                TextUtil.InvertBytes(byData);
                            }
                            else if (IsEnterprise)
                            {
                                Array.Reverse(byData);
                            }
                        }

                        // KeyData holds the transformed bytes, while Domain holds the trimmed
                        // Base64 text used later to build the storage names.
                        KeyData = byData;
                        Domain = value;
                    }

                    // A failed load calls ResetState and does not throw.
                    if (!EnsureLoaded())
                    {
                        ResetState();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure clears KeyData and throws one wrapping exception with a
                    // StringTable message.
                    KeyData = null;
                    throw new Exception(StringTable.GetString(22196), ex);
                }
            }
        }

        /// <summary>
        /// Validate
        /// </summary>
        /// <param name="sUserName"></param>
        /// <param name="sHelpUrl"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public virtual bool Validate(string sUserName, string sHelpUrl)
        {
            // Uses the ValidationOptions value read from BlobReader as the default.
            return Validate(sUserName, sHelpUrl, (ValidationOptions)BlobReader.ReadInt32(14536));
        }

        /// <summary>
        /// Validate
        /// </summary>
        /// <param name="sUserName"></param>
        /// <param name="sHelpUrl"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public virtual bool Validate(string sUserName, string sHelpUrl, ValidationOptions options)
        {
            // The form gets this manager plus the user name, help URL and options, and its Execute
            // result is returned unchanged.
            ActivationForm form = new ActivationForm(this);

            form.UserName = sUserName;
            form.HelpUrl = sHelpUrl;
            form.Activation = options;

            return form.Execute();
        }

        /// <summary>
        /// Validate
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public virtual bool Validate(ActivationForm form)
        {
            return form.Execute();
        }
        #endregion
        #region Overrides

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Sync()
        {
            // Delegates to Counter.ConsumeGrants.
            Counter.ConsumeGrants();
        }

        /// <summary>
        /// IsLicensed
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool IsLicensed()
        {
            bool b = EnsureLoaded();

            // Unless LoadStatus equals the BlobReader value, the fixed BlobReader boolean is
            // returned without checking Flags.
            if ((int)LoadStatus != BlobReader.ReadInt32(14540))
            {
                return BlobReader.ReadInt32(14544) != 0;
            }

            // Masks Flags, compares the masked bits with a BlobReader value, and matches that 1 or
            // 0 outcome against a further BlobReader value.
            return ((((int)Flags & BlobReader.ReadInt32(14548)) == BlobReader.ReadInt32(14552)) ? 1 : 0) ==
                BlobReader.ReadInt32(14556);
        }

        /// <summary>
        /// IsBlocked
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool IsBlocked()
        {
            // Uses the same masked-compare pattern as IsLicensed, but on State.
            return ((((int)State & BlobReader.ReadInt32(14560)) == BlobReader.ReadInt32(14564)) ? 1 : 0) ==
                BlobReader.ReadInt32(14568);
        }

        public Phase Encryption
        {
            get { return EncryptionValue; }

            set
            {
                EncryptionValue = value;
                // Setting Encryption also sets EncryptionSet, using a BlobReader boolean.
                EncryptionSet = BlobReader.ReadInt32(14572) != 0;
            }
        }
        #endregion
        #region Encryption

        /// <summary>
        /// Converts string to encrypted string.
        /// </summary>
        /// <exception cref="Exception"/>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string Encrypt(string sString)
        {
            // One EncryptionValue returns the input unchanged; this check comes before the empty
            // check, so in that mode null passes through too.
            if ((int)EncryptionValue == BlobReader.ReadInt32(14576))
            {
                return sString;
            }

            if (TextUtil.IsEmpty(sString))
            {
                return string.Empty;
            }

            byte[] byString = System.Text.Encoding.UTF8.GetBytes(sString);

            // Mode 0 stores a hash of the UTF-8 bytes next to a ciphertext made with KeyData, so
            // Decrypt can detect a wrong key or damaged data.
            if ((int)EncryptionValue == 0)
            {
                byte[] byHash = CryptoUtil.HashBytes(byString, (uint)BlobReader.ReadInt32(14580));

                byte[] byCipher = Cipher.Encrypt(byString, KeyData);

                byte[] byData;
                // The hash and ciphertext fill slots whose count and indices come from BlobReader,
                // are joined into one array, and are Base64-encoded.
                byte[][] byReturn = new byte[BlobReader.ReadInt32(14584)][];

                byReturn[BlobReader.ReadInt32(14588)] = byHash;
                byReturn[BlobReader.ReadInt32(14592)] = byCipher;

                byData = TextUtil.ConcatArrays(byReturn);

                return Convert.ToBase64String(byData);
            }

            // Every other mode only inverts the UTF-8 bytes with TextUtil.InvertBytesInPlace
            // before Base64-encoding them.
            TextUtil.InvertBytesInPlace(byString);

            return Convert.ToBase64String(byString);
        }

        /// <summary>
        /// Converts encrypted string to the original one.
        /// </summary>
        /// <exception cref="Exception"/>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string Decrypt(string sString)
        {
            // Decrypt must run with the same EncryptionValue and KeyData that Encrypt used, or the
            // mode branches will not match.
            if ((int)EncryptionValue == BlobReader.ReadInt32(14596))
            {
                return sString;
            }

            if (TextUtil.IsEmpty(sString))
            {
                return string.Empty;
            }

            string ret = null;

            // Input that is not valid Base64 throws here in both encoded modes.
            byte[] byBase = Convert.FromBase64String(sString);

            if ((int)EncryptionValue == 0)
            {
                byte[] byHash;
                byte[] byCipher;

                // Splits at a BlobReader offset into the stored hash and the ciphertext, which is
                // the order Encrypt joined them in.
                TextUtil.SplitBytesAt(byBase, out byHash, out byCipher, BlobReader.ReadInt32(14600));

                // Extract original string
                byte[] byStringOnly = Cipher.Decrypt(byCipher, KeyData);

                byte[] byCheck = CryptoUtil.HashBytes(byStringOnly, (uint)BlobReader.ReadInt32(14604));

                // The stored hash and the new hash are compared over a BlobReader range; a
                // mismatch throws instead of returning text.
                if (TextUtil.RangesEqual(byHash, BlobReader.ReadInt32(14608), byCheck,
                    BlobReader.ReadInt32(14612), BlobReader.ReadInt32(14616)))
                {
                    // Original string
                    ret = System.Text.Encoding.UTF8.GetString(
                        byStringOnly, BlobReader.ReadInt32(14620), byStringOnly.Length);
                }
                else
                {
                    throw new Exception(StringTable.GetString(22338));
                }

                return ret;
            }

            // Inverts the bytes in place again, which reverses the inversion done by Encrypt.
            TextUtil.InvertBytesInPlace(byBase);

            return System.Text.Encoding.UTF8.GetString(byBase, BlobReader.ReadInt32(14624), byBase.Length);
        }

        /// <summary>
        /// Checks the format of a license key.
        /// </summary>
        /// <param name="sString"></param>
        /// <returns></returns>
        internal static bool IsWellFormedKey(string sString)
        {
            // Null, a wrong length and a failed Base32 decode each return their own BlobReader
            // boolean.
            if (sString == null)
            {
                return BlobReader.ReadInt32(14628) != 0;
            }

            // Two separator strings from StringTable are removed before the length is checked, so
            // keys can be typed with or without them.
            sString = sString.Replace(StringTable.GetString(417), string.Empty);
            sString = sString.Replace(StringTable.GetString(22409), string.Empty);

            if (sString.Length != BlobReader.ReadInt32(14632))
            {
                return BlobReader.ReadInt32(14636) != 0;
            }

            // Only the format is checked; the decoded bytes are not kept, and a non-null decode
            // returns the final BlobReader boolean.
            byte[] byData = TextUtil.DecodeBase32(sString);

            if (byData == null)
            {
                return BlobReader.ReadInt32(14640) != 0;
            }

            return BlobReader.ReadInt32(14644) != 0;
        }

        /// <summary>
        /// Checks the format of a license key.
        /// </summary>
        /// <param name="sString"></param>
        /// <returns></returns>
        public static bool CheckKeyFormat(string sString)
        {
            // Public entry point that passes straight through to IsWellFormedKey.
            return IsWellFormedKey(sString);
        }
        #endregion
        #region Allowed features

        /// <summary>
        /// CheckAccess
        /// </summary>
        /// <param name="flags"></param>
        /// <param name="bAllowHigher"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool CheckAccess(BitFlags flags, bool bAllowHigher)
        {
            // Loads on demand; if the load fails, the result is a BlobReader boolean.
            if (!IsInitialized)
            {
                if (!EnsureLoaded())
                {
                    return BlobReader.ReadInt32(14648) != 0;
                }
            }

            // An Access of 0 returns its own BlobReader result before any bit test.
            if ((int)Access == 0)
            {
                return BlobReader.ReadInt32(14652) != 0;
            }

            if ((Access & flags) == 0)
            {
                if (bAllowHigher)
                {
                    // With no shared bits, bAllowHigher turns the test into a numeric comparison.
                    // For example, Access 8 and flags 4 share no bits, but 8 > 4 returns true.
                    return (int)Access > (int)flags;
                }

                return BlobReader.ReadInt32(14656) != 0;
            }

            // Any shared bit between Access and flags reaches this BlobReader result.
            return BlobReader.ReadInt32(14660) != 0;
        }

        /// <summary>
        /// Verify
        /// </summary>
        /// <param name="nValue"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool Verify(int nValue)
        {
            // Passes nValue to TestBit with a BlobReader boolean as its second argument.
            return TestBit(nValue, BlobReader.ReadInt32(14664) != 0);
        }
        #endregion
    }
}
