using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Licensing
{
	/// <summary>
	/// Members of LicenseManager2 that its other files call and the source does not hold, written
	/// for this build from their callers and the files beside them.
	/// </summary>
	internal partial class LicenseManager2
	{
		[DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
		private static extern bool StrongNameSignatureVerificationEx(string filePath, bool forceVerification, out bool wasVerified);

		/// <summary>
		/// Clears the cached encoded copy of the record (ToBlob keeps it between calls), so a new
		/// key is never encoded with the old one's copy.
		/// </summary>
		private void ResetCachedState()
		{
			HashBytes = null;
		}

		/// <summary>
		/// Drops the key bytes and the signed licence text before a new one is decoded.
		/// </summary>
		private void ClearLicenseInfo()
		{
			KeyData = null;
			Domain = string.Empty;
		}

		/// <summary>
		/// Loads the fields of a verified licence record. The record is the one ToBlob writes: the
		/// Flags word first, then each field whose bit is set, in ToBlob's order and with its sizes.
		/// </summary>
		internal void SetLicenseData(byte[] data)
		{
			int offset = BlobReader.ReadInt32(13880);
			Flags = (ActivationFlags)BitConverter.ToUInt32(data, offset);
			offset += BlobReader.ReadInt32(13884);
			if (((int)Flags & BlobReader.ReadInt32(13888)) != BlobReader.ReadInt32(13892))
			{
				Access = (BitFlags)BitConverter.ToInt32(data, offset);
				offset += BlobReader.ReadInt32(13896);
			}
			if (((int)Flags & BlobReader.ReadInt32(13900)) != BlobReader.ReadInt32(13904))
			{
				CreatedUtc = DateTime.FromFileTime(BitConverter.ToInt64(data, offset));
				offset += BlobReader.ReadInt32(13908);
			}
			if (((int)Flags & BlobReader.ReadInt32(13912)) != BlobReader.ReadInt32(13916))
			{
				ExpiresOn = DateTime.FromFileTime(BitConverter.ToInt64(data, offset));
				offset += BlobReader.ReadInt32(13920);
			}
			if (((int)Flags & BlobReader.ReadInt32(13924)) != BlobReader.ReadInt32(13928))
			{
				int length = BitConverter.ToInt16(data, offset);
				offset += BlobReader.ReadInt32(13932);
				Hash = ReadBytes(data, ref offset, length);
			}
			if (((int)Flags & BlobReader.ReadInt32(13936)) != BlobReader.ReadInt32(13940))
			{
				Priority = BitConverter.ToInt16(data, offset);
				offset += BlobReader.ReadInt32(13944);
			}
			if (((int)Flags & BlobReader.ReadInt32(13948)) != BlobReader.ReadInt32(13952))
			{
				Checksum = BitConverter.ToInt16(data, offset);
				offset += BlobReader.ReadInt32(13956);
			}
			if (((int)Flags & BlobReader.ReadInt32(13960)) != BlobReader.ReadInt32(13964))
			{
				BuildNumber2 = BitConverter.ToInt16(data, offset);
				offset += BlobReader.ReadInt32(13968);
			}
			if (((int)Flags & BlobReader.ReadInt32(13972)) != BlobReader.ReadInt32(13976))
			{
				Index = BitConverter.ToInt16(data, offset);
				offset += BlobReader.ReadInt32(13980);
			}
			if (((int)Flags & BlobReader.ReadInt32(13984)) != BlobReader.ReadInt32(13988))
			{
				DaysLeftRaw = data[offset];
				offset += BlobReader.ReadInt32(13992);
			}
			if (((int)Flags & BlobReader.ReadInt32(13996)) != BlobReader.ReadInt32(14000))
			{
				BuildNumber = BitConverter.ToInt16(data, offset);
				offset += BlobReader.ReadInt32(14004);
			}
			if (((int)Flags & BlobReader.ReadInt32(14008)) != BlobReader.ReadInt32(14012))
			{
				PeriodDays = BitConverter.ToInt16(data, offset);
				offset += BlobReader.ReadInt32(14016);
			}
			if (((int)Flags & BlobReader.ReadInt32(14020)) != BlobReader.ReadInt32(14024))
			{
				MajorVersion = BitConverter.ToInt16(data, offset);
				offset += BlobReader.ReadInt32(14028);
			}
			if (((int)Flags & BlobReader.ReadInt32(14032)) != BlobReader.ReadInt32(14036))
			{
				Comment = ReadText(data, ref offset, BlobReader.ReadInt32(13488), BlobReader.ReadInt32(13492), BlobReader.ReadInt32(13496));
			}
			if (((int)Flags & BlobReader.ReadInt32(14040)) != BlobReader.ReadInt32(14044))
			{
				// The encrypted copy has no length prefix; it is one block of the key's size.
				HashBytes = ReadBytes(data, ref offset, CryptoUtil.ReadLengthPrefix(KeyData) / 8);
			}
			if (((int)Flags & BlobReader.ReadInt32(14052)) != BlobReader.ReadInt32(14056))
			{
				ReadIdentity(data, ref offset);
			}
			if (((int)Flags & BlobReader.ReadInt32(14060)) != BlobReader.ReadInt32(14064))
			{
				Hostname = ReadText(data, ref offset, BlobReader.ReadInt32(13740), BlobReader.ReadInt32(13744), BlobReader.ReadInt32(13748));
			}
			if (((int)Flags & BlobReader.ReadInt32(14068)) != BlobReader.ReadInt32(14072))
			{
				int length = data[offset];
				offset += BlobReader.ReadInt32(14076);
				ChecksumBytes = ReadBytes(data, ref offset, length);
			}
			if (((int)Flags & BlobReader.ReadInt32(14080)) != BlobReader.ReadInt32(14084))
			{
				CacheDuration = TimeSpan.FromTicks(BitConverter.ToInt64(data, offset));
				offset += BlobReader.ReadInt32(14088);
			}
			if (((int)Flags & BlobReader.ReadInt32(14092)) != BlobReader.ReadInt32(14096))
			{
				ActivationCodeValue = ReadText(data, ref offset, BlobReader.ReadInt32(13796), BlobReader.ReadInt32(13800), BlobReader.ReadInt32(13804));
			}
			if (((int)Flags & BlobReader.ReadInt32(14100)) != BlobReader.ReadInt32(14104))
			{
				AttemptCount = BitConverter.ToInt32(data, offset);
				offset += BlobReader.ReadInt32(14108);
			}
			if (((int)Flags & BlobReader.ReadInt32(14112)) != BlobReader.ReadInt32(14116))
			{
				Kind = (LicenseProduct)data[offset];
				offset += BlobReader.ReadInt32(14120);
			}
			if (((int)Flags & BlobReader.ReadInt32(14124)) != BlobReader.ReadInt32(14128))
			{
				Checker = (AccessFlags)data[offset];
				offset += BlobReader.ReadInt32(14132);
			}
			if (((int)Checker & BlobReader.ReadInt32(14136)) != 0)
			{
				expiresAt = DateTime.FromFileTime(BitConverter.ToInt64(data, offset));
				offset += BlobReader.ReadInt32(14140);
			}
			if (((int)Checker & BlobReader.ReadInt32(14144)) != 0)
			{
				int length = BitConverter.ToInt16(data, offset);
				offset += BlobReader.ReadInt32(14148);
				ExpectedHash = ReadBytes(data, ref offset, length);
			}
			if (((int)Checker & BlobReader.ReadInt32(14152)) != 0)
			{
				CaptionText = ReadText(data, ref offset, BlobReader.ReadInt32(13868), BlobReader.ReadInt32(13872), BlobReader.ReadInt32(13876));
			}
		}

		private static byte[] ReadBytes(byte[] data, ref int offset, int length)
		{
			byte[] bytes = new byte[length];
			Buffer.BlockCopy(data, offset, bytes, 0, length);
			offset += length;
			return bytes;
		}

		/// <summary>
		/// Reads a text field as ToBlob writes it: a 16-bit byte count and the UTF-8 bytes at their
		/// offsets inside a field of count + prefixSize bytes.
		/// </summary>
		private static string ReadText(byte[] data, ref int offset, int prefixSize, int lengthOffset, int textOffset)
		{
			int length = BitConverter.ToUInt16(data, offset + lengthOffset);
			string text = Encoding.UTF8.GetString(data, offset + textOffset, length);
			offset += length + prefixSize;
			return text;
		}

		/// <summary>
		/// Reads the assembly identity ToBlob writes: the Certificate mask byte, then each part whose
		/// bit is set.
		/// </summary>
		private void ReadIdentity(byte[] data, ref int offset)
		{
			using (BinaryReader reader = new BinaryReader(new MemoryStream(data, offset, data.Length - offset), Encoding.UTF8))
			{
				Certificate = (ClientKey)reader.ReadByte();
				AssemblyName identity = new AssemblyName();
				int major = 0, minor = 0, build = 0, revision = 0;
				if (((int)Certificate & BlobReader.ReadInt32(13700)) != 0)
				{
					identity.Name = reader.ReadString();
				}
				if (((int)Certificate & BlobReader.ReadInt32(13704)) != 0)
				{
					major = reader.ReadInt32();
				}
				if (((int)Certificate & BlobReader.ReadInt32(13708)) != 0)
				{
					minor = reader.ReadInt32();
				}
				if (((int)Certificate & BlobReader.ReadInt32(13712)) != 0)
				{
					build = reader.ReadInt32();
				}
				if (((int)Certificate & BlobReader.ReadInt32(13716)) != 0)
				{
					revision = reader.ReadInt32();
				}
				identity.Version = new Version(major, minor, build, revision);
				if (((int)Certificate & BlobReader.ReadInt32(13720)) != 0)
				{
					identity.SetPublicKeyToken(reader.ReadBytes(BlobReader.ReadInt32(13724)));
				}
				AssemblyIdentity = identity;
				offset += (int)reader.BaseStream.Position;
			}
		}

		/// <summary>
		/// Verifies the strong-name signature of the assembly file (mscoree). Where mscoree is
		/// missing the call throws and the caller records the failure.
		/// </summary>
		private bool VerifyAssemblyFile(string location)
		{
			bool wasVerified;
			return StrongNameSignatureVerificationEx(location, true, out wasVerified);
		}

		/// <summary>
		/// The hash Verify compares with the expected hash of the licence record: the SHA-1 of the
		/// file of the assembly that uses the licence.
		/// </summary>
		private byte[] ComputeHash()
		{
			FindCallingAssembly();
			using (SHA1 sha = SHA1.Create())
			{
				return sha.ComputeHash(File.ReadAllBytes(LicenseAssembly.Location));
			}
		}

		/// <summary>
		/// The public key the verifier requests carry: the key of LicenseConstants.
		/// </summary>
		private byte[] GetDefaultLicensePublicKeyData()
		{
			return Encoding.UTF8.GetBytes(LicenseConstants.RsaKeyXml);
		}

		/// <summary>
		/// The monitor thread is started once.
		/// </summary>
		private bool CanStartMonitor()
		{
			return monitorThread == null;
		}

		/// <summary>
		/// The polling thread is started once.
		/// </summary>
		private bool CanStartPolling()
		{
			return workerThread == null;
		}

		/// <summary>
		/// Polling thread: tries the activation again, at most AttemptCount times, until it succeeds
		/// or StopPolling sets the stop signal. The wait between tries was in the constant table,
		/// which is not part of the source; it is one minute here.
		/// </summary>
		private void PollLoop()
		{
			for (int attempt = 0; attempt < AttemptCount; attempt++)
			{
				if (stopSignal.WaitOne(60000, false))
				{
					return;
				}
				Activate();
				if ((LastError & ErrorKey.Activation) == 0)
				{
					OnCompleted();
					return;
				}
			}
		}

		/// <summary>
		/// Stops the polling thread the way ReleaseEvents stops the monitor thread.
		/// </summary>
		private void StopPolling()
		{
			if (stopSignal != null)
			{
				stopSignal.Set();
				workerThread.Join();
				stopSignal.Close();
				stopSignal = null;
				workerThread = null;
			}
		}

		/// <summary>
		/// The licensee shown on the details page: the record's caption text, the one text field
		/// of the record that no other member reads.
		/// </summary>
		public string Username
		{
			get
			{
				EnsureLoaded();
				return CaptionText;
			}
		}

		/// <summary>
		/// DateTime.MaxValue means no expiry (see the Expires setter).
		/// </summary>
		public bool HasExpirationDate
		{
			get
			{
				EnsureLoaded();
				return ExpiresOn < DateTime.MaxValue;
			}
		}

		// The licence record of this source holds no upgrade, update or maintenance period (its
		// fields are all read above and in ToBlob), so the activation form shows no such panel.

		public bool HasUpgradeInfo
		{
			get { return false; }
		}

		public short UpgradePeriodMonths
		{
			get { return 0; }
		}

		public short UpgradeMonthsElapsed
		{
			get { return 0; }
		}

		public bool HasUpdateInfo
		{
			get { return false; }
		}

		public short UpdatePeriodDays
		{
			get { return 0; }
		}

		public short UpdateDaysElapsed
		{
			get { return 0; }
		}

		public bool HasMaintenanceInfo
		{
			get { return false; }
		}

		public short MaintenancePeriodDays
		{
			get { return 0; }
		}

		public short MaintenanceDaysElapsed
		{
			get { return 0; }
		}

		// Storage of the property store and the usage counter. Where they are kept (names of the
		// registry values or files) is in the hidden string table, which is not part of the
		// source: nothing is stored or read back, and the storage reports not ready (the usage
		// counter's clock check then gives its not-ready answer).

		internal virtual void OnWriteValue(byte[] data)
		{
		}

		internal virtual byte[] OnReadValue()
		{
			return null;
		}

		internal virtual void OnWriteFallback(byte[] data)
		{
		}

		internal virtual byte[] OnReadFallback()
		{
			return null;
		}

		internal virtual bool IsStorageReady
		{
			get { return false; }
		}
	}
}
