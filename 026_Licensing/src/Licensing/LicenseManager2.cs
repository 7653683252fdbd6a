/*
 * Holds one license key's state behind a COM-visible auto-dual class interface and validates it
 * lazily. The constructors seed fields from integers that BlobReader reads at fixed offsets, then
 * call ResetState, which restores the license fields unless IsInitialized is set. Assigning
 * Content normalizes the key, clears errors and cached results, and validates the key at once. The
 * public getters call EnsureLoaded first, which runs validation only while LoadStatus holds its
 * default value and reuses the stored outcome after that. RemainingTime and ClampedDaysLeft
 * combine DaysLeft with a client count taken from a NamedLock whose name includes the license key.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Arction.Licensing;

namespace Licensing
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("D5C6A29A-0399-46ad-880C-33F3A8A5B19F")]
    internal partial class LicenseManager2
    {
        private const string ReadOnlyMessage =
            "Setting a license property is not allowed.";
        internal const int RetryLimit = 31;
        /// <summary>
        /// Shared by every instance. The default constructor copies it into CurrentType, so a later
        /// change here does not alter the CurrentType of instances that already exist.
        /// </summary>
        internal static LicenseType ActiveType;
        internal LicenseType CurrentType;
        internal string LicenseKey;
        internal string NotesText;
        internal byte[] KeyData;
        internal byte[] HashBytes;
        internal ActivationFlags Flags;
        internal LicenseProduct Kind;
        internal AccessFlags Checker;
        /// <summary>
        /// EnsureLoaded validates only while this equals default(ErrorSource). Any other value is
        /// treated as a stored result.
        /// </summary>
        internal ErrorSource LoadStatus;
        /// <summary>
        /// When true, ResetState returns without touching any field, and the MaxUsers and DaysLeft
        /// setters are allowed. When false, those setters throw InvalidOperationException.
        /// </summary>
        internal bool IsInitialized;
        internal short MajorVersion;
        internal short DaysLeftRaw;
        internal short BuildNumber;
        internal short PeriodDays;
        internal short Priority;
        internal short Checksum;
        internal short BuildNumber2;
        internal short Index;
        internal byte[] ChecksumBytes;
        internal BitFlags Access;
        internal DateTime CreatedUtc;
        internal DateTime ExpiresOn;
        internal TimeSpan CacheDuration;
        internal string Comment;
        internal byte[] Hash;
        private KeyStore keyStore;
        private bool hasTrial;
        private bool isOffline;
        private static int seedTicks;
        private LicenseClient client;
        /// <summary>
        /// Maps an ErrorKey to the Exception recorded for it. Both the Content setter and
        /// ClearCache empty it.
        /// </summary>
        internal Hashtable Errors;
        private static byte[] expectedKeyToken;
        internal static int InstanceCount;
        private EventHandler signalled;
        private EventRaiser firstLink;
        private EventHandler errorHandler;
        private EventRaiser errorRaiser;
        /// <summary>
        /// Created on demand by RemainingTime, which closes it and sets it back to null in its
        /// finally block when its local flag is set.
        /// </summary>
        private NamedLock handleSlot;
        internal ErrorKey LastError;
        private UsageTracker cache;
        private PropertyStore childLink;
        internal string ServerUrl;
        internal string ProxyUrl;
        private bool isLoaded;
        private bool isEnabled;
        private ProtectedData protectedData;
        private byte[] PrimaryKey;
        internal string ActivationCodeValue;
        internal ClientKey Certificate;
        internal AssemblyName AssemblyIdentity;
        internal Assembly LicenseAssembly;
        internal LicenseKind CurrentKind;
        internal string LicenseFilePathCache;
        internal string LabelValue;
        internal string CompanyName;
        internal string MachineName;
        internal string Domain;
        internal bool EncryptionSet;
        internal Phase EncryptionValue;
        internal string PendingKey;
        internal string ClientId;
        private ExpiryInfo ExpiryStart;
        private ExpiryInfo ExpiryEnd;
        private StateChangedHandler WindowOpen;
        private StateChangedHandler WindowClose;
        internal string Hostname;
        internal string CaptionText;
        private StateChangedHandler CipherState;
        internal int AttemptCount;
        private ManualResetEvent stopSignal;
        private Thread workerThread;
        private PollState pollState;
        private DateTime expiresAt;
        private bool isExecuting;
        private bool allowOffline;
        private EventHandler changeHandler;
        private ManualResetEvent monitorStopEvent;
        private Thread monitorThread;
        internal byte[] ExpectedHash;

        /// <summary>
        /// Runs the default constructor first, so every field is seeded before Identifier is
        /// assigned.
        /// </summary>
        public LicenseManager2(string serial)
         :this()
        {
            this.Identifier = serial;
        }

        /// <summary>
        /// Chains to the single-string constructor, so Identifier is already assigned when the
        /// Content setter runs validation.
        /// </summary>
        public LicenseManager2(string serialNumber, string serial)
          :this(serial)
        {
            this.Content = serialNumber;
        }

        /// <summary>
        /// Passes an empty client string to the three-argument constructor.
        /// </summary>
        public LicenseManager2(LicenseKind license, string serial)
            : this(license, "",serial)
        {
        }

        public LicenseManager2(LicenseKind license, string client, string serial)
            : this()
        {
            this.Kind2 = license;
            // Each of the four tests compares the kind with a different stored constant, so client
            // is routed to the matching property. If no test matches, client is ignored and only
            // Kind2 and Identifier are set.
            if ((int)license == BlobReader.ReadInt32(15892))
                this.FilePath = client;
            if ((int)license == BlobReader.ReadInt32(15896))
                this.RegistryKeyPath = client;
            if ((int)license == BlobReader.ReadInt32(15900))
                this.Company = client;
            if ((int)license == BlobReader.ReadInt32(15904))
                this.IsolatedFileName = client;
            this.Identifier = serial;
        }

        public LicenseManager2()
        {
            HashBytes = null;
            // Kind and Checker are seeded here and seeded again by ResetState below, unless
            // IsInitialized is read as true.
            Kind = (LicenseProduct)BlobReader.ReadInt32(15908);
            Checker = (AccessFlags)BlobReader.ReadInt32(15912);
            IsInitialized = BlobReader.ReadInt32(15916) != 0;
            hasTrial = BlobReader.ReadInt32(15920) != 0;
            isOffline = BlobReader.ReadInt32(15924) != 0;

            // Allocated here because the Content setter and ClearCache call Errors.Clear without a
            // null check.
            Errors = new Hashtable();

            ServerUrl = null;
            ProxyUrl = null;

            isLoaded = BlobReader.ReadInt32(15928) != 0;
            isEnabled = BlobReader.ReadInt32(15932) != 0;

            Certificate = (ClientKey)BlobReader.ReadInt32(15936);

            CurrentKind = (LicenseKind)BlobReader.ReadInt32(15940);
            LicenseFilePathCache = "";
            LabelValue = "";
            CompanyName = "";
            MachineName = "";
            Domain = "";

            EncryptionSet = BlobReader.ReadInt32(15944) != 0;
            EncryptionValue = (Phase)BlobReader.ReadInt32(15948);
            ClientId = "";
            AttemptCount = BlobReader.ReadInt32(15952);

            isExecuting = BlobReader.ReadInt32(15956) != 0;
            allowOffline = BlobReader.ReadInt32(15960) != 0;

            // Takes a snapshot of the static ActiveType as it stands when this instance is built.
            CurrentType = ActiveType;

            LastError = (ErrorKey)BlobReader.ReadInt32(15964);
            LoadStatus = (ErrorSource)BlobReader.ReadInt32(15968);

            // This call must follow the read of IsInitialized, because that flag decides whether
            // ResetState does anything.
            ResetState();

            NotesText = "";
        }

        /// <summary>
        /// Runs once per AppDomain, before the first instance is created or a static member is
        /// used.
        /// </summary>
        static LicenseManager2()
        {
            ActiveType = (LicenseType)BlobReader.ReadInt32(15972);
            seedTicks = Environment.TickCount;
            // The buffer length is read first, then CopyBlock fills the buffer from the following
            // offset. The final count is read from an offset after that block.
            byte[] b = new byte[BlobReader.ReadInt32(15976)];
            BlobReader.CopyBlock(b, 15980);
            expectedKeyToken = b;
            InstanceCount = BlobReader.ReadInt32(15989);
        }

        /// <summary>
        /// This property and the two that follow test the shared static ActiveType, not the
        /// instance's CurrentType.
        /// </summary>
        internal static bool DisableTransform
        {
            get
            {
                return (int)LicenseManager2.ActiveType == BlobReader.ReadInt32(10776);
            }
        }

        internal static bool IsProfessional
        {
            get
            {
                return (int)LicenseManager2.ActiveType == BlobReader.ReadInt32(10780);
            }
        }

        internal static bool IsEnterprise
        {
            get
            {
                return (int)LicenseManager2.ActiveType == BlobReader.ReadInt32(10784);
            }
        }

        /// <summary>
        /// Restores the license fields to their seeded values, so a key that fails validation
        /// leaves no partly filled data behind. It does nothing once IsInitialized is true.
        /// </summary>
        internal void ResetState()
        {
            if (IsInitialized)
            {
                return;
            }
            Access = (BitFlags)BlobReader.ReadInt32(10788);
            ChecksumBytes = null;
            // The date fields start at the widest range: CreatedUtc at DateTime.MinValue, and
            // ExpiresOn and expiresAt at DateTime.MaxValue.
            CreatedUtc = DateTime.MinValue;
            ExpiresOn = DateTime.MaxValue;
            expiresAt = DateTime.MaxValue;
            // One chained assignment clears both Hash and ExpectedHash.
            Hash = (this.ExpectedHash = null);
            Comment = string.Empty;
            Priority = (short)BlobReader.ReadInt32(10792);
            Checksum = (short)BlobReader.ReadInt32(10796);
            BuildNumber2 = (short)BlobReader.ReadInt32(10800);
            Index = (short)BlobReader.ReadInt32(10804);
            DaysLeftRaw = (short)BlobReader.ReadInt32(10808);
            BuildNumber = (short)BlobReader.ReadInt32(10812);
            PeriodDays = (short)BlobReader.ReadInt32(10816);
            MajorVersion = (short)BlobReader.ReadInt32(10820);
            Flags = (ActivationFlags)BlobReader.ReadInt32(10824);
            Kind = (LicenseProduct)BlobReader.ReadInt32(10828);
            Checker = (AccessFlags)BlobReader.ReadInt32(10832);
            HashBytes = null;
            Hostname = null;
            CaptionText = null;
            CacheDuration = default(TimeSpan);
            AttemptCount = BlobReader.ReadInt32(10836);
            AssemblyIdentity = null;
        }

        public string Content
        {
            get
            {
                return LicenseKey;
            }
            set
            {
                // A value that CheckKeyFormat flags is rejected before any state changes, so the
                // previous key, status and errors stay in place.
                if (CheckKeyFormat(value))
                {
                    throw new Exception(StringTable.GetString(17615));
                }
                // The stored key is the stripped form, and the getter returns that form rather
                // than the value that was assigned.
                LicenseKey = TextUtil.StripIgnoredChars(value);
                PendingKey = null;
                // The status fields are set before validation runs, because EnsureLoaded reruns
                // TryValidate only while LoadStatus is default.
                LastError = (ErrorKey)BlobReader.ReadInt32(10840);
                LoadStatus = (ErrorSource)BlobReader.ReadInt32(10844);
                cache = null;
                childLink = null;
                ResetCachedState();
                Errors.Clear();
                // Validation runs at once. If it fails, ResetState clears the license fields,
                // except when IsInitialized is true.
                if (!EnsureLoaded())
                {
                    ResetState();
                }
            }
        }

        /// <summary>
        /// Runs the same reset steps as the Content setter but keeps LicenseKey and does not start
        /// validation.
        /// </summary>
        public void ClearCache()
        {
            ResetCachedState();
            PendingKey = null;
            LastError = (ErrorKey)BlobReader.ReadInt32(10848);
            LoadStatus = (ErrorSource)BlobReader.ReadInt32(10852);
            cache = null;
            childLink = null;
            Errors.Clear();
        }

        public string Notes
        {
            get
            {
                return NotesText;
            }
            set
            {
                NotesText = value;
            }
        }

        public bool CheckLoaded()
        {
            return EnsureLoaded();
        }

        /// <summary>
        /// The first call after a reset runs TryValidate and stores its outcome in LoadStatus, and
        /// later calls return that stored outcome. A non-empty message is recorded in Errors even
        /// when validation passes. An exception from TryValidate is caught and stored, so this
        /// method does not throw from validation.
        /// </summary>
        internal bool EnsureLoaded()
        {
            if (LoadStatus == default(ErrorSource))
            {
                try
                {
                    string errMessage = null;
                    if (!TryValidate(ref errMessage))
                    {
                        LoadStatus = (ErrorSource)BlobReader.ReadInt32(10856);
                    }
                    else
                    {
                        LoadStatus = (ErrorSource)BlobReader.ReadInt32(10860);
                    }
                    if (errMessage != null)
                    {
                        if (errMessage.Length > 0)
                        {
                            this.Errors[(ErrorKey)BlobReader.ReadInt32(10864)] =
                                new Exception(errMessage);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoadStatus = (ErrorSource)BlobReader.ReadInt32(10868);
                    this.Errors[(ErrorKey)BlobReader.ReadInt32(10872)] = ex;
                }
            }
            // Returns true only when the stored status equals this one constant. Any other status,
            // including one set by the catch block, gives false.
            return (int)LoadStatus == BlobReader.ReadInt32(10876);
        }
        public short MaxUsers
        {
            get
            {
                // The validation result is not used here. The getter returns MajorVersion whether
                // or not the key is valid.
                bool connected = EnsureLoaded();
                return MajorVersion;
            }
            set
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException(StringTable.GetString(17803));
                }
                MajorVersion = value;
                // A value strictly between the two bounds sets the flag bits with OR. A value
                // equal to either bound, or outside them, clears bits with the AND mask.
                if (MajorVersion <= BlobReader.ReadInt32(10880) || MajorVersion >= BlobReader.ReadInt32(10884))
                {
                    Flags = (ActivationFlags)((int)Flags & BlobReader.ReadInt32(10888));
                    return;
                }
                Flags = (ActivationFlags)((int)Flags | BlobReader.ReadInt32(10892));
            }
        }

        public bool IsActive
        {
            get
            {
                bool connected = EnsureLoaded();
                // The masked Flags test gives a bool, which is then compared with a stored
                // constant as 0 or 1, so that constant decides which outcome counts as active.
                bool matches = ((int)Flags & BlobReader.ReadInt32(10896)) == BlobReader.ReadInt32(10900);
                return (matches ? 1 : 0) == BlobReader.ReadInt32(10904);
            }
        }
        public short DaysLeft
        {
            get
            {
                bool connected = EnsureLoaded();
                return DaysLeftRaw;
            }
            set
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException(StringTable.GetString(17803));
                }
                DaysLeftRaw = value;
                // Same bound rule as MaxUsers: only a value strictly inside the range sets the
                // bits. For example, a value equal to the lower bound takes the AND branch.
                if (DaysLeftRaw <= BlobReader.ReadInt32(10908) || DaysLeftRaw >= BlobReader.ReadInt32(10912))
                {
                    Flags = (ActivationFlags)((int)Flags & BlobReader.ReadInt32(10916));
                    return;
                }
                Flags = (ActivationFlags)((int)Flags | BlobReader.ReadInt32(10920));
            }
        }

        public bool IsPerpetual
        {
            get
            {
                bool connected = EnsureLoaded();
                // Same two-step test as IsActive, using a different mask and different constants.
                bool matches = ((int)Flags & BlobReader.ReadInt32(10924)) == BlobReader.ReadInt32(10928);
                return (matches ? 1 : 0) == BlobReader.ReadInt32(10932);
            }
        }


        public short RemainingTime
        {
            get
            {
                bool connected = (byte)BlobReader.ReadInt32(10936) != 0;
                try
                {
                    bool connected1 = EnsureLoaded();
                    // When the masked flags match, a fixed value is returned without creating or
                    // waiting on the lock.
                    if (((int)Flags & BlobReader.ReadInt32(10940)) == BlobReader.ReadInt32(10944))
                    {
                        return (short)BlobReader.ReadInt32(10948);
                    }
                    if (handleSlot == null)
                    {
                        // DaysLeftRaw serves as both count arguments. The name ends with
                        // LicenseKey, so instances holding the same key build the same name.
                        handleSlot = new NamedLock(
                            DaysLeftRaw, DaysLeftRaw,
                            StringTable.GetString(17888) + LicenseKey);
                        connected = (byte)BlobReader.ReadInt32(10952) != 0;
                    }
                   
                    // If the wait fails, the method returns DaysLeft without subtracting anything.
                    if (handleSlot.WaitOne(BlobReader.ReadInt32(10956), 
                        BlobReader.ReadInt32(10960) != 0))
                    {

                        int a = handleSlot.ClientCount(
                            BlobReader.ReadInt32(10964)) + BlobReader.ReadInt32(10968);
                        // The int difference is cast to short, which wraps if the result falls
                        // outside the short range.
                        return (short)(DaysLeft - a);
                    }
                        return DaysLeft;
                }
                catch
                {
                    // Any exception, including one from building the lock, falls back to DaysLeft.
                    return DaysLeft;
                }
                finally
                {
                    try
                    {
                        // The lock is closed and the field cleared only when the local flag is
                        // set. Errors raised while closing are ignored, so they cannot replace the
                        // value being returned.
                        if (connected && handleSlot != null)
                        {
                            handleSlot.Close();
                            handleSlot = null;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        public short ClampedDaysLeft
        {
            get
            {
                // When the lock was acquired, RemainingTime is DaysLeft minus the adjusted count,
                // so this difference equals that count. For example, DaysLeft 30 and count 3 give
                // RemainingTime 27, so the result is 30 − 27 = 3. On the fallback paths
                // RemainingTime equals DaysLeft, so the result is 0.
                short num = (short)(DaysLeft - this.RemainingTime);
                // A result below the stored threshold is replaced with a fixed constant before it
                // is returned.
                if (num < BlobReader.ReadInt32(10972))
                {
                    num = (short)BlobReader.ReadInt32(10976);
                }
                return num;
            }
        }
    }


}
