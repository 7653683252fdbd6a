/*
 * Exposes stored limits, usage counters and flag bits as properties, plus a quick validation
 * check. Each short limit setter stores its value and then sets or clears bits in Flags, depending
 * on where the value falls against constants read from BlobReader. Each usage getter reads a
 * Counter field only when a Flags test passes, and each Remaining property subtracts usage from
 * its limit and clamps the result at a threshold. Getters call EnsureLoaded first, while the
 * setters of limits and bool flags require IsInitialized and throw InvalidOperationException
 * otherwise. TryValidate checks that the required text fields are present before passing the
 * object and KeyData to CryptoUtil.
 */
using System;

namespace Licensing
{
    internal partial class LicenseManager2
    {
        #region Properties

        /// <summary>
        /// Limit stored in the BuildNumber field. Reading loads state first. Writing also rewrites
        /// Flags, so the bool getters and usage counters that test Flags can change after an
        /// assignment.
        /// </summary>
        public short AllowedMinutesValue
        {
            get
            {
                EnsureLoaded();

                return this.BuildNumber;
            }
            set
            {
                // Limit setters do not load on demand. Assigning before initialization throws
                // rather than storing a value beside unloaded state.
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                this.BuildNumber = value;

                // A value at or below the first constant, or at or above the second, ANDs Flags
                // with a mask. Only values strictly between the two OR a mask in, so a value equal
                // to either bound takes the AND path.
                if (this.BuildNumber <= BlobReader.ReadInt32(10980) || this.BuildNumber >= BlobReader.ReadInt32(10984))
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(10988));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(10992));
            }
        }

        /// <summary>
        /// Masks Flags, compares the masked part with one constant, turns that into 1 or 0, and
        /// compares the result with a third constant. Whether true means a match or a mismatch
        /// therefore depends on the stored values, not on the code shape.
        /// </summary>
        public bool IsActive3
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(10996)) == BlobReader.ReadInt32(11000) ? 1 : 0) == BlobReader.ReadInt32(11004);
            }
        }

        public short ElapsedMinutes
        {
            get
            {
                EnsureLoaded();

                // The branches are tested in order: a LastError bit, then a missing firstLink,
                // then a Flags test. Time is measured only when all three fall through to the
                // third branch.
                if (((int)this.LastError & BlobReader.ReadInt32(11008)) != 0)
                    return this.AllowedMinutesValue;
                else if (this.firstLink == null)
                    return (short)BlobReader.ReadInt32(11012);
                else if (((int)this.Flags & BlobReader.ReadInt32(11016)) != BlobReader.ReadInt32(11020))
                    return (short)(System.DateTime.Now - firstLink.CreatedTime).TotalMinutes;
                else
                    return (short)BlobReader.ReadInt32(11024);
            }
        }

        public short RemainingMinutes
        {
            get
            {
                // Both operands are read again through their getters, so each call reloads state
                // and may take a different ElapsedMinutes branch. For example, a limit of 120 and
                // an elapsed time of 90 give 30. The subtraction is done in int and then cast back
                // to short.
                short remaining = (short)(this.AllowedMinutesValue - this.ElapsedMinutes);
                // A result under the threshold is replaced by a fixed value instead of being
                // returned as computed.
                if (remaining < BlobReader.ReadInt32(11028))
                    remaining = (short)BlobReader.ReadInt32(11032);

                return remaining;
            }
        }

        /// <summary>
        /// Follows the same pattern as AllowedMinutesValue, but the limit is stored in PeriodDays
        /// and the setter uses its own bounds and masks.
        /// </summary>
        public short AllowedUsesValue
        {
            get
            {
                EnsureLoaded();

                return this.PeriodDays;
            }
            set
            {
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                this.PeriodDays = value;

                // The bounds are exclusive for the OR branch here as well: a value equal to either
                // constant clears through the AND mask.
                if (this.PeriodDays <= BlobReader.ReadInt32(11036) || this.PeriodDays >= BlobReader.ReadInt32(11040))
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(11044));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(11048));
            }
        }

        /// <summary>
        /// Usage for AllowedUsesValue, held in Counter.Level.
        /// </summary>
        public short UsedCount
        {
            get
            {
                EnsureLoaded();

                // Counter is read only when this Flags test passes. Otherwise a fixed value is
                // returned and Counter is not touched.
                if (((int)this.Flags & BlobReader.ReadInt32(11052)) != BlobReader.ReadInt32(11056))
                    return ((short)this.Counter.Level);
                else
                    return (short)BlobReader.ReadInt32(11060);
            }
            set
            {
                // Unlike the limit setters, counter setters load on demand and never throw. When
                // the Flags test fails, the assignment is dropped and Counter keeps its old value.
                EnsureLoaded();

                if (((int)this.Flags & BlobReader.ReadInt32(11064)) != BlobReader.ReadInt32(11068))
                    this.Counter.Level = value;
            }
        }

        public short RemainingUses
        {
            get
            {
                // For example, AllowedUsesValue 10 and UsedCount 3 give 7. If UsedCount is above
                // the limit, the difference falls under the threshold check below.
                short remaining = (short)(this.AllowedUsesValue - this.UsedCount);
                if (remaining < BlobReader.ReadInt32(11072))
                    remaining = (short)BlobReader.ReadInt32(11076);

                return remaining;
            }
        }

        public bool IsBlocked2
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(11080)) == BlobReader.ReadInt32(11084) ? 1 : 0) == BlobReader.ReadInt32(11088);
            }
        }

        /// <summary>
        /// Limit stored in Priority. Its setter tests equality with the second constant instead of
        /// an upper bound.
        /// </summary>
        public short DefaultValue
        {
            get
            {
                EnsureLoaded();

                return this.Priority;
            }
            set
            {
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                this.Priority = value;

                // Only values at or below the first constant, or exactly equal to the second, take
                // the AND path. Every other value, however large, ORs the bit in.
                if (this.Priority <= BlobReader.ReadInt32(11092) || this.Priority == BlobReader.ReadInt32(11096))
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(11100));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(11104));
            }
        }

        public bool IsFrozen
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(11108)) == BlobReader.ReadInt32(11112) ? 1 : 0) == BlobReader.ReadInt32(11116);
            }
        }

        /// <summary>
        /// Limit stored in Checksum, with the same equality-based range test as DefaultValue.
        /// </summary>
        public short AllowedCallsValue
        {
            get
            {
                EnsureLoaded();

                return this.Checksum;
            }
            set
            {
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                this.Checksum = value;

                if (this.Checksum <= BlobReader.ReadInt32(11120) || this.Checksum == BlobReader.ReadInt32(11124))
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(11128));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(11132));
           }
        }

        /// <summary>
        /// Usage for AllowedCallsValue, read from and written to Counter.DaysSinceInstall under the
        /// same Flags gate as the other counters.
        /// </summary>
        public short LaunchCount
        {
            get
            {
                EnsureLoaded();

                if (((int)this.Flags & BlobReader.ReadInt32(11136)) != BlobReader.ReadInt32(11140))
                    return ((short)this.Counter.DaysSinceInstall);
                else
                    return (short)BlobReader.ReadInt32(11144);
            }
            set
            {
                EnsureLoaded();

                if (((int)this.Flags & BlobReader.ReadInt32(11148)) != BlobReader.ReadInt32(11152))
                    this.Counter.DaysSinceInstall = value;
            }
        }

        public short RemainingLaunches
        {
            get
            {
                // For example, AllowedCallsValue 50 and LaunchCount 12 give 38. Each operand calls
                // EnsureLoaded on its own.
                short remaining = (short)(this.AllowedCallsValue - this.LaunchCount);
                if (remaining < BlobReader.ReadInt32(11156))
                    remaining = (short)BlobReader.ReadInt32(11160);

                return remaining;
            }
        }

        public bool IsSuspended
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(11164)) == BlobReader.ReadInt32(11168) ? 1 : 0) == BlobReader.ReadInt32(11172);
            }
        }

        /// <summary>
        /// Limit stored in BuildNumber2, using the equality-based range test.
        /// </summary>
        public short AllowedRunsValue
        {
            get
            {
                EnsureLoaded();

                return this.BuildNumber2;
            }
            set
            {
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                this.BuildNumber2 = value;

                if (this.BuildNumber2 <= BlobReader.ReadInt32(11176) || this.BuildNumber2 == BlobReader.ReadInt32(11180))
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(11184));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(11188));
            }
        }

        /// <summary>
        /// Usage for AllowedRunsValue, held in Counter.RemainingUses. That value is subtracted as
        /// consumption in RemainingRuns, so it must hold a count of runs used.
        /// </summary>
        public short RunCount
        {
            get
            {
                EnsureLoaded();

                if (((int)this.Flags & BlobReader.ReadInt32(11192)) != BlobReader.ReadInt32(11196))
                    return ((short)this.Counter.RemainingUses);
                else
                    return (short)BlobReader.ReadInt32(11200);
            }
            set
            {
                EnsureLoaded();

                if (((int)this.Flags & BlobReader.ReadInt32(11204)) != BlobReader.ReadInt32(11208))
                    this.Counter.RemainingUses = value;
            }
        }

        public short RemainingRuns
        {
            get
            {
                // For example, AllowedRunsValue 5 and RunCount 5 give 0, which is then compared
                // with the threshold.
                short remaining = (short)(this.AllowedRunsValue - this.RunCount);
                if (remaining < BlobReader.ReadInt32(11212))
                    remaining = (short)BlobReader.ReadInt32(11216);

                return remaining;
            }
        }

        public bool IsRevoked
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(11220)) == BlobReader.ReadInt32(11224) ? 1 : 0) == BlobReader.ReadInt32(11228);
            }
        }

        /// <summary>
        /// Limit stored in Index, using the equality-based range test.
        /// </summary>
        public short AllowedSessionsValue
        {
            get
            {
                EnsureLoaded();

                return this.Index;
            }
            set
            {
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                this.Index = value;

                if (this.Index <= BlobReader.ReadInt32(11232) || this.Index == BlobReader.ReadInt32(11236))
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(11240));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(11244));
            }
        }

        /// <summary>
        /// Usage for AllowedSessionsValue, held in Counter.Allowance and gated by Flags like the
        /// other counters.
        /// </summary>
        public short SessionCount
        {
            get
            {
                EnsureLoaded();

                if (((int)this.Flags & BlobReader.ReadInt32(11248)) != BlobReader.ReadInt32(11252))
                    return ((short)this.Counter.Allowance);
                else
                    return (short)BlobReader.ReadInt32(11256);
            }
            set
            {
                EnsureLoaded();

                if (((int)this.Flags & BlobReader.ReadInt32(11260)) != BlobReader.ReadInt32(11264))
                    this.Counter.Allowance = value;
            }
        }

        public short RemainingSessions
        {
            get
            {
                // For example, AllowedSessionsValue 4 and SessionCount 1 give 3.
                short remaining = (short)(this.AllowedSessionsValue - this.SessionCount);
                if (remaining < BlobReader.ReadInt32(11268))
                    remaining = (short)BlobReader.ReadInt32(11272);

                return remaining;
            }
        }

        public bool IsExpired2
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(11276)) == BlobReader.ReadInt32(11280) ? 1 : 0) == BlobReader.ReadInt32(11284);
            }
        }

        /// <summary>
        /// Boolean flags are set by ORing one stored mask and cleared by ANDing another,
        /// independent of any limit value. A later assignment to a limit setter may still change
        /// Flags bits, depending on the masks stored.
        /// </summary>
        public bool IsLicensed2
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(11288)) == BlobReader.ReadInt32(11292) ? 1 : 0) == BlobReader.ReadInt32(11296);
            }
            set
            {
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                // Only the requested branch's mask is applied. The other bits of Flags survive as
                // long as the AND mask keeps them.
                if (value)
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(11300));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(11304));
            }
        }

        /// <summary>
        /// Same set, clear and test pattern as IsLicensed2, using its own three constants for
        /// reading and two masks for writing.
        /// </summary>
        public bool IsTrusted
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(11308)) == BlobReader.ReadInt32(11312) ? 1 : 0) == BlobReader.ReadInt32(11316);
            }
            set
            {
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                if (value)
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(11320));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(11324));
            }
        }

        /// <summary>
        /// Same bool pattern, with its own mask constants.
        /// </summary>
        public bool IsEnabled2
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(11328)) == BlobReader.ReadInt32(11332) ? 1 : 0) == BlobReader.ReadInt32(11336);
            }
            set
            {
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                if (value)
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(11340));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(11344));
            }
        }

        /// <summary>
        /// Same bool pattern, with its own mask constants.
        /// </summary>
        public bool IsDemo
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(11348)) == BlobReader.ReadInt32(11352) ? 1 : 0) == BlobReader.ReadInt32(11356);
            }
            set
            {
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                if (value)
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(11360));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(11364));
            }
        }

        /// <summary>
        /// Same bool pattern, with its own mask constants.
        /// </summary>
        public bool IsPrepaid
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(11368)) == BlobReader.ReadInt32(11372) ? 1 : 0) == BlobReader.ReadInt32(11376);
            }
            set
            {
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                if (value)
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(11380));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(11384));
            }
        }

        /// <summary>
        /// Same bool pattern, with its own mask constants.
        /// </summary>
        public bool IsGenuine
        {
            get
            {
                EnsureLoaded();

                return (((int)this.Flags & BlobReader.ReadInt32(11388)) == BlobReader.ReadInt32(11392) ? 1 : 0) == BlobReader.ReadInt32(11396);
            }
            set
            {
                if (!this.IsInitialized)
                    throw new System.InvalidOperationException(StringTable.GetString(17803));

                if (value)
                    this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(11400));
                else
                    this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(11404));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Internal quick license check (non-strict check for internal use).
        /// </summary>
        internal bool TryValidate(ref string reason)
        {
            // Check for name of the product.
            if (TextUtil.IsEmpty(this.LicenseKey))
            {
                // The first missing field wins: an empty LicenseKey reports here even when Domain
                // and KeyData are also empty.
                reason = "Name of Product is not in the license.";
                return false;
            }

            // Check for client name.
            else if (TextUtil.IsEmpty(this.Domain) ||
                TextUtil.IsEmpty(this.KeyData))
            {
                // Either Domain or KeyData being empty reaches this branch. When both are present,
                // reason is left unchanged, and the result comes only from
                // CryptoUtil.VerifyEncryptedPayload called with this object and KeyData.
                reason = "Client information is not in the license.";
                return false;
            }

            // Quick mathematical signature verification.
            return CryptoUtil.VerifyEncryptedPayload(this, this.KeyData);
        }

        #endregion
    }
}
