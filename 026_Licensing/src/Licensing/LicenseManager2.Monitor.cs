/*
 * Runs the expiry monitor and the flag-backed license properties of LicenseManager2. A background
 * thread runs MonitorLoop and sleeps until the next check or the expiry time, whichever comes
 * first. When the license expires, it releases the stop event, clears the cache and raises
 * Completed. Property setters need IsInitialized, and each one updates bits of Checker with OR or
 * AND masks from BlobReader. The getters call EnsureLoaded first and test those same bits. Every
 * constant used in tests, loop bounds and return values comes from BlobReader.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Licensing
{
    internal partial class LicenseManager2
    {
        #region Different half implementing per license state

        /// <summary>
        /// Signals the stop event so MonitorLoop wakes and exits, can wait for that thread to
        /// finish, and then closes the event. Both fields are set to null afterwards, so a second
        /// call does nothing.
        /// </summary>
        private void ReleaseEvents(bool waitForThread)
        {
            if (monitorStopEvent != null)
            {
                monitorStopEvent.Set();
                if (waitForThread)
                {
                    monitorThread.Join();
                }

                monitorStopEvent.Close();
                monitorStopEvent = null;
                monitorThread = null;
            }
        }

        internal void OnCompleted()
        {
            if (changeHandler != null)
            {
                // The handler is invoked synchronously on the calling thread, which is the monitor
                // thread when MonitorLoop raises it.
                changeHandler(this, EventArgs.Empty);
            }
        }
        public ErrorKey Run()
        {
            // isExecuting is set around ClearCache, and the finally block resets it even when
            // ClearCache throws.
            isExecuting = BlobReader.ReadInt32(15748) != 0;
            try
            {
                ClearCache();
                return State;
            }
            finally
            {
                isExecuting = BlobReader.ReadInt32(15752) != 0;
            }
        }

        public bool TryRun()
        {
            allowOffline = BlobReader.ReadInt32(15756) != 0;
            try
            {
                // Validate runs with allowOffline set. Any exception it throws is not rethrown: it
                // is stored in Errors under a BlobReader key and TryRun returns its fallback
                // value.
                Validate();
                return BlobReader.ReadInt32(15760) != 0;
            }
            catch (Exception e)
            {
                Errors[(ErrorKey)BlobReader.ReadInt32(15764)] = e;
            }
            finally
            {
                allowOffline = BlobReader.ReadInt32(15768) != 0;
            }
            return BlobReader.ReadInt32(15772) != 0;
        }

        public event EventHandler Completed
        {
            // Synchronized on an instance accessor locks the manager object itself, so adding and
            // removing handlers are serialized against each other.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { changeHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { changeHandler -= value; }
        }

        private void MonitorLoop()
        {
            while (true)
            {
                try
                {
                    // The base wait is the product of two BlobReader values, recomputed on every
                    // pass.
                    int waitTime = BlobReader.ReadInt32(15776);
                    waitTime *= BlobReader.ReadInt32(15780);
                    if (IsExpired())
                    {
                        ReleaseEvents(BlobReader.ReadInt32(15784) != 0);
                        ClearCache();
                        OnCompleted();
                        break; // stop the thread
                    }
                    // Capping the wait at the time left makes the next pass run right at expiry.
                    // For example, a 60000 ms wait with 15 s remaining becomes a 15000 ms wait.
                    TimeSpan remaining = expiresAt - DateTime.Now;
                    if (remaining.TotalMilliseconds < waitTime)
                    {
                        waitTime = (int)remaining.TotalMilliseconds;
                    }
                    // WaitOne returns true only when ReleaseEvents sets the stop event, which ends
                    // the thread. A timeout returns false and loops back to the expiry check.
                    if (monitorStopEvent.WaitOne(waitTime, BlobReader.ReadInt32(15788) != 0))
                    {
                        break; // stop the thread
                    }
                }
                catch (Exception) { }
            }
        }

        #endregion

        public DateTime ExpiresAt
        {
            get
            {
                EnsureLoaded();
                return expiresAt;
            }
            set
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException(StringTable.GetString(17803));
                }
                expiresAt = value;
                // Any finite date ORs one BlobReader value into Checker, while DateTime.MaxValue
                // ANDs Checker with another value.
                if (expiresAt < DateTime.MaxValue)
                {
                    Checker = (AccessFlags)((int)Checker | BlobReader.ReadInt32(15792));
                }
                else
                {
                    Checker = (AccessFlags)((int)Checker & BlobReader.ReadInt32(15796));
                }
            }
        }

        public bool IsAuthorized
        {
            get
            {
                EnsureLoaded();
                // Masks Checker, compares the result with a BlobReader value, turns the match into
                // 1 or 0, and compares that with a third value.
                return ((((int)Checker & BlobReader.ReadInt32(15800)) == BlobReader.ReadInt32(15804)) ? 1 : 0) == BlobReader.ReadInt32(15808);
            }
        }

        internal bool IsPinned
        {
            get
            {
                EnsureLoaded();
                return ((((int)Checker & BlobReader.ReadInt32(15812)) == BlobReader.ReadInt32(15816)) ? 1 : 0) == BlobReader.ReadInt32(15820);
            }
            set
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException(StringTable.GetString(17803));
                }
                if (value)
                {
                    Checker = (AccessFlags)((int)Checker | BlobReader.ReadInt32(15824));
                }
                else
                {
                    Checker = (AccessFlags)((int)Checker & BlobReader.ReadInt32(15828));
                }
            }
        }

        internal bool IsExpired()
        {
            // Goes through ExpiresAt, so it triggers EnsureLoaded and compares against local time.
            return ExpiresAt < DateTime.Now;
        }

        public byte[] Data
        {
            get
            {
                EnsureLoaded();
                return ExpectedHash;
            }
            set
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException(StringTable.GetString(17803));
                }
                // A null or empty array sets ExpectedHash to null and ANDs Checker with a mask.
                // Any other array is stored by reference, not copied.
                if ((value == null) || (value.Length == 0))
                {
                    ExpectedHash = null;
                    Checker = (AccessFlags)((int)Checker & BlobReader.ReadInt32(15832));
                    return;
                }
                ExpectedHash = value;
                Checker = (AccessFlags)((int)Checker | BlobReader.ReadInt32(15836));
            }
        }

        public string DataText
        {
            get
            {
                EnsureLoaded();
                if (HasData)
                {
                    return Convert.ToBase64String(ExpectedHash);
                }
                return string.Empty;
            }
            set
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException(StringTable.GetString(17803));
                }
                // Unlike Data, null or empty text leaves the current hash unchanged. Invalid
                // Base64 throws FormatException; for example, "AQID" decodes to {1, 2, 3}.
                if ((value == null) || (value.Length == 0))
                {
                    return;
                }
                byte[] buffer = Convert.FromBase64String(value);
                Data = buffer;
            }
        }

        public bool HasData
        {
            get
            {
                EnsureLoaded();
                return ((((int)Checker & BlobReader.ReadInt32(15840)) == BlobReader.ReadInt32(15844)) ? 1 : 0) == BlobReader.ReadInt32(15848);
            }
        }

        public virtual bool Verify()
        {
            try
            {
                byte[] actualHash = ComputeHash();
                // A length mismatch fails at once, before any bytes are compared.
                if (ExpectedHash.Length != actualHash.Length)
                {
                    return BlobReader.ReadInt32(15852) != 0;
                }
                // The loop start and step come from BlobReader, so the step decides which indices
                // are compared.
                for (int i = BlobReader.ReadInt32(15856); i < ExpectedHash.Length; i += BlobReader.ReadInt32(15864))
                {
                    if (actualHash[i] != ExpectedHash[i])
                    {
                        return BlobReader.ReadInt32(15860) != 0;
                    }
                }
                return BlobReader.ReadInt32(15868) != 0;
            }
            catch
            {
                // Any exception, such as a null ExpectedHash or a ComputeHash failure, yields this
                // value instead of propagating.
                return BlobReader.ReadInt32(15872) != 0;
            }
        }

        #region For debugging consumption
        /// <summary>
        /// Describes each flag set in State as text.
        /// </summary>
        /// <returns>Text listing the set flags together with their error messages.</returns>
        public string DescribeState()
        {
            StringBuilder sb = new StringBuilder();
            // Starts at one BlobReader value and multiplies by another until a BlobReader upper
            // bound, testing each value against State as a single flag.
            for (int sampleFlag = BlobReader.ReadInt32(15876); sampleFlag <= BlobReader.ReadInt32(15888); sampleFlag *= BlobReader.ReadInt32(15884))
            {
                if ((sampleFlag & (int)State) != 0)
                {
                    // A separator is added only once the text is longer than a BlobReader
                    // threshold, so it goes between entries.
                    if (sb.Length > BlobReader.ReadInt32(15880))
                    {
                        sb.Append(StringTable.GetString(23495));
                    }
                    sb.Append(((ErrorKey)sampleFlag).ToString());
                    sb.Append(StringTable.GetString(23500));
                    Exception flagError = GetError((ErrorKey)sampleFlag);
                    if (flagError != null)
                    {
                        if (!TextUtil.IsEmpty(flagError.Message))
                        {
                            sb.Append(flagError.Message);
                            // The continue skips the fallback text when the error has a message.
                            continue;
                        }
                    }
                    sb.Append(StringTable.GetString(23505));
                }
            }
            return sb.ToString();
        }
        #endregion
    }
}
