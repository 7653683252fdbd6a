/*
 * Validates the current license and returns a bit-flag error code built up across many independent
 * checks. Validate starts LastError from a value read from BlobReader. EnsureLoaded must succeed
 * before any check runs. Each gated check compares Flags, masked by a blob value, against another
 * blob value, and when it fails it ORs its own blob-supplied bit into LastError. Before the
 * checks, Validate may start a monitor thread or a polling thread, both stored in shared fields.
 * Exceptions from single checks are stored in Errors under their own key, while an exception
 * reaching the outer catch replaces LastError entirely.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Licensing
{
    internal partial class LicenseManager2
    {
        internal ErrorKey Validate() {
            try {
                // LastError is assigned, not ORed, here, so any bits left over from an earlier
                // call are dropped before the checks begin.
                LastError = (ErrorKey)BlobReader.ReadInt32(11620);

                // If loading fails, nothing else is checked. The caller gets the starting value
                // plus this one bit.
                if (!EnsureLoaded()) {
                    LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11624));
                    return LastError;
                }

                // The Checker test does not use Flags. If it holds and the age limit is passed,
                // the throw below skips every later check and ends in the outer catch, which
                // overwrites LastError.
                if (((Int32)Checker & BlobReader.ReadInt32(11628)) != 0) {
                    if (DateTime.Now > CreatedUtc.AddDays(BlobReader.ReadDouble(11632))) {
                        throw new Exception(StringTable.GetString(18729));
                    }
                }

                // The monitor thread is started at most once per pass. It first tries with the
                // current state and, if that fails, tries again after Activate.
                if (((Int32)Flags & BlobReader.ReadInt32(11640)) != BlobReader.ReadInt32(11644))
                {
                    // This tracks whether the first attempt started the thread, so Activate runs
                    // only when it did not.
                    bool monitorStarted = false;
                    if (!isExecuting) {
                        if (CanStartMonitor()) {
                            if (IsAuthorized) {
                                if (!IsExpired()) {
                                    monitorStopEvent = new ManualResetEvent(BlobReader.ReadInt32(11648) != 0);
                                    monitorThread = new Thread (new ThreadStart(MonitorLoop));
                                    monitorThread.IsBackground = BlobReader.ReadInt32(11652) != 0;
                                    monitorThread.Start();
                                    monitorStarted = true;
                                }
                            }
                        }
                    }
                    if (!monitorStarted) {
                        Activate();
                        // A second start is tried only when Activate left the masked bit of
                        // LastError clear.
                        if (((Int32)LastError & BlobReader.ReadInt32(11656)) == 0) {
                            if (CanStartMonitor()) {
                                if (IsAuthorized) {
                                    if (!IsExpired())
                                    {
                                        monitorStopEvent = new ManualResetEvent(BlobReader.ReadInt32(11660) != 0);
                                        monitorThread = new Thread (new ThreadStart(MonitorLoop));
                                        monitorThread.IsBackground = BlobReader.ReadInt32(11664) != 0;
                                        monitorThread.Start();
                                    }
                                }
                            }
                        }
                        // This tests the field, not monitorStarted. Polling is only set up when no
                        // monitor thread object is stored, whether from this pass or an earlier
                        // one.
                        if (monitorThread == null) {
                            if (CanStartPolling()) {
                                if (IsEnabled2 && AttemptCount > BlobReader.ReadInt32(11668)) {
                                    stopSignal = new ManualResetEvent(BlobReader.ReadInt32(11672) != 0);
                                    workerThread = new Thread(new ThreadStart(PollLoop));
                                    workerThread.IsBackground = BlobReader.ReadInt32(11676) != 0;
                                    // pollState is chosen from whether Activate left the masked
                                    // LastError bit clear. The choice is made before
                                    // workerThread.Start, so the thread sees the state already
                                    // set.
                                    pollState = (PollState)(((Int32)LastError & BlobReader.ReadInt32(11680)) == 0 ?
                                        BlobReader.ReadInt32(11688) : BlobReader.ReadInt32(11684));
                                    workerThread.Start();
                                }
                            }
                        }
                    }
                }

                if (IsRegistered()) {
                    LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11692));
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11696)) != BlobReader.ReadInt32(11700)) {
                    LoadActivation();
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11704)) != BlobReader.ReadInt32(11708)) {
                    if (!Verify()) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11712));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11716)) != BlobReader.ReadInt32(11720)) {
                    if (DateTime.Now > ExpiresOn) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11724));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11728)) != BlobReader.ReadInt32(11732)) {
                    // The first test compares the numeric UsageMode with a blob value. The second
                    // compares it directly with LicenseUsageMode.Runtime. Each has its own Flags
                    // condition and its own error bit.
                    if ((Int32)LicenseManager.UsageMode == BlobReader.ReadInt32(11736) &&
                        ((Int32)Flags & BlobReader.ReadInt32(11740)) == BlobReader.ReadInt32(11744))
                    {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11748));
                    }
                    if (LicenseManager.UsageMode == LicenseUsageMode.Runtime &&
                        ((Int32)Flags & BlobReader.ReadInt32(11752)) == BlobReader.ReadInt32(11756)) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11760));
                    }
                }

                // The inner try keeps a failure in Counter.AdvanceDay from reaching the outer
                // catch. The exception is recorded, and the remaining checks still run.
                try {
                    if (((Int32)Flags & BlobReader.ReadInt32(11764)) != BlobReader.ReadInt32(11768)) {
                        Counter.AdvanceDay();
                    }
                } catch (Exception ex) {
                    Errors[(ErrorKey)BlobReader.ReadInt32(11772)] = ex;
                    LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11776));
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11780)) != BlobReader.ReadInt32(11784)) {
                    if (Counter.IsLocked) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11788));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11792)) != BlobReader.ReadInt32(11796)) {
                    // Each Counter comparison below uses strict greater-than, so a value equal to
                    // its limit does not set the bit.
                    if (Counter.DaysSinceInstall > Checksum) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11800));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11804)) != BlobReader.ReadInt32(11808)) {
                    if (Counter.RemainingUses > BuildNumber2) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11812));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11816)) != BlobReader.ReadInt32(11820)) {
                    if (Counter.Allowance > Index) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11824));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11828)) != BlobReader.ReadInt32(11832)) {
                    try {
                        // The name appends LicenseKey to a string-table prefix, so two validations
                        // for the same key build the same name. The handle stays in handleSlot
                        // after this method returns.
                        handleSlot = new NamedLock(DaysLeftRaw, DaysLeftRaw, StringTable.GetString(17888) + LicenseKey);
                        // If the wait times out or fails, or construction throws, CloseStream runs
                        // before the error bit is set.
                        if (!handleSlot.WaitOne(BlobReader.ReadInt32(11836), BlobReader.ReadInt32(11840) != 0)) {
                            CloseStream(BlobReader.ReadInt32(11844) != 0);
                            LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11848));
                        }
                    } catch (Exception ex) {
                        CloseStream(BlobReader.ReadInt32(11852) != 0);
                        Errors[(ErrorKey)BlobReader.ReadInt32(11856)] = ex;
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11860));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11864)) != BlobReader.ReadInt32(11868)) {
                    try {
                        // The first interval is BuildNumber times two blob factors, computed in
                        // Int32 and cast to UInt32. A negative or overflowing product wraps to a
                        // large unsigned value instead of throwing.
                        firstLink = new EventRaiser((UInt32)(BuildNumber * BlobReader.ReadInt32(11872) * BlobReader.ReadInt32(11876)), (UInt32)BlobReader.ReadInt32(11880), new EventHandler(OnSignalled));
                    } catch (Exception ex) { 
                        // When the raiser cannot be built, ReleaseSignalSource is called before
                        // the failure is recorded.
                        ReleaseSignalSource();
                        Errors[(ErrorKey)BlobReader.ReadInt32(11884)] = ex;
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11888));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11892)) != BlobReader.ReadInt32(11896)) {
                    try {
                        // For example, PeriodDays 30 and Counter.Level 28 give remaining 2. If
                        // that is at or below the blob threshold, only the error bit is set and no
                        // raiser is created.
                        Int32 remaining = PeriodDays - Counter.Level;
                        if (remaining <= BlobReader.ReadInt32(11900)) {
                            LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11904));
                        } else {
                            // The due time and the period both start from InstanceCount, then each
                            // is scaled by its own pair of blob factors.
                            Int32 dueTime = InstanceCount, period = InstanceCount;
                            errorRaiser = new EventRaiser((UInt32)(dueTime * BlobReader.ReadInt32(11908) * BlobReader.ReadInt32(11912)), (UInt32)(period * BlobReader.ReadInt32(11916) * BlobReader.ReadInt32(11920)), new EventHandler(HandleTick));
                        }
                    } catch (Exception ex) {
                        ReleaseThresholdSource();
                        Errors[(ErrorKey)BlobReader.ReadInt32(11924)] = ex;
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11928));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11932)) != BlobReader.ReadInt32(11936)) {
                    if (!IsValidAssembly()) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11940));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11944)) != BlobReader.ReadInt32(11948)) {
                    if (!IsAssemblyTrusted()) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11952));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11956)) != BlobReader.ReadInt32(11960)) {
                    if (!IsSelfAssemblyTrusted()) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11964));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11968)) != BlobReader.ReadInt32(11972)) {
                    try {
                        if (ComplianceChecker.IsViolated()) {
                            LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11976));
                        }
                    } catch (Exception ex) {
                        Errors[(ErrorKey)BlobReader.ReadInt32(11980)] = ex;
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11984));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(11988)) != BlobReader.ReadInt32(11992)) {
                    if (!CheckEnvironment()) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(11996));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(12000)) != BlobReader.ReadInt32(12004)) {
                    // Both times become file-time ticks. The bit is set while the current time is
                    // still earlier than CreatedUtc plus the blob-supplied number of hours.
                    Int64 deadline = CreatedUtc.AddHours(BlobReader.ReadDouble(12008)).ToFileTime();
                    Int64 now = DateTime.Now.ToFileTime();
                    if (deadline > now) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(12016));
                    }
                }

                if (((Int32)Flags & BlobReader.ReadInt32(12020)) != BlobReader.ReadInt32(12024)) {
                    if (IsExpired()) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(12028));
                    }
                }

                // Like the age check near the top, this is gated by Checker rather than Flags.
                // Here a true result from RunIntegrityScan is what sets the bit.
                if (((Int32)Checker & BlobReader.ReadInt32(12032)) != 0) {
                    if (RunIntegrityScan()) {
                        LastError = (ErrorKey)((Int32)LastError | BlobReader.ReadInt32(12036));
                    }
                }

                // This call is reached only when no exception escaped to the outer catch.
                ComplianceReporter.Touch();
            } catch (Exception ex)
            {
                // Any uncaught failure, including the age-limit throw, is stored under one fixed
                // key. LastError is then replaced by a single blob value, discarding the bits
                // gathered so far.
                Errors[(ErrorKey)BlobReader.ReadInt32(12040)] = ex;
                LastError = (ErrorKey)BlobReader.ReadInt32(12044);
            }

            return LastError;
        }

        /// <summary>
        /// NoInlining keeps this method a separate call frame that the JIT will not merge into
        /// Validate. If the inner check throws, the method returns a fixed boolean taken from the
        /// blob.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RunIntegrityScan() {
            try {
                return CheckEnvironmentFlag();
            }
            catch {
                return BlobReader.ReadInt32(12120) != 0;
            }
        }

        private bool CheckEnvironmentFlag() {
            try {
                // The masked attributes are turned into 1 or 0, which is then compared with a blob
                // value. The blob therefore decides whether a match or a mismatch counts as true.
                return ((SystemInfo.GetAttributes(BlobReader.ReadInt32(12124)) & BlobReader.ReadInt32(12128)) == BlobReader.ReadInt32(12132) ? 1 : 0) == BlobReader.ReadInt32(12136);
            }
            catch (Exception ex)
            {
                // The exception is recorded before the blob fallback is returned, so
                // RunIntegrityScan's own catch only handles failures that happen here.
                Errors[(ErrorKey)BlobReader.ReadInt32(12140)] = ex;
                return BlobReader.ReadInt32(12144) != 0;
            }
        }
    }
}
