/*
 * Encodes a DateTime as a byte array mixed with random bytes and decodes it back, builds
 * per-product registry paths, and stores, reads and deletes values under HKCU and HKLM in both
 * registry views. It also wraps RSA encryption of text with a key pair loaded from an XML string.
 * Every numeric constant comes from BlobReader.ReadInt32 and every literal string from
 * StringTable.GetString, so sizes, offsets, flags and return values depend on those tables.
 * GenerateTimestamp and ParseTimestamp have to agree on the byte layout, and the registry helpers
 * all use BuildRegistryPath or BuildKeyPath for their key names.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Security.Cryptography;
using System.Security.Principal;
using Microsoft.Win32;

namespace Licensing
{
	internal static class TimestampCodec
	{
		private const string PrimaryFormat = "ffffmmddMMHHss";

		private const string SecondaryFormat = "ssMMmmddHHffff";

		internal static byte[] GenerateTimestamp()
		{
			return GenerateTimestamp(DateTime.Now);
		}

		internal static byte[] GenerateTimestamp(DateTime date)
		{
			// Random is seeded from the clock and only picks lengths and split values. The filler
			// bytes come from RNGCryptoServiceProvider.
			Random random = new Random();
			// Random.Next excludes its upper bound, so headLength can never equal the second blob
			// value. The tail takes the rest of a fixed combined length.
			int headLength = random.Next(BlobReader.ReadInt32(460), BlobReader.ReadInt32(464));
			int tailLength = BlobReader.ReadInt32(468) - headLength;
			int total = headLength;
			byte[] head = new byte[headLength];
			byte[] middle = new byte[BlobReader.ReadInt32(472)];
			byte[] tail = new byte[tailLength];
			byte[] noise = new byte[BlobReader.ReadInt32(476)];
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			rng.GetBytes(noise);
			// Head and tail both start as slices of the random noise. The date bytes then
			// overwrite only selected positions, and the rest stays random filler.
			Array.Copy(noise, head, headLength);
			Array.Copy(noise, headLength, tail, BlobReader.ReadInt32(480), tailLength);
			int sum = BlobReader.ReadInt32(484);
			int[] parts = new int[BlobReader.ReadInt32(488)];
			for (int i = BlobReader.ReadInt32(492); i < BlobReader.ReadInt32(508); i += BlobReader.ReadInt32(504))
			{
				parts[i] = random.Next(BlobReader.ReadInt32(496), total / BlobReader.ReadInt32(500));
				sum += parts[i];
			}
			parts[BlobReader.ReadInt32(512)] += total - sum;
			head[BlobReader.ReadInt32(516)] = (byte)parts[BlobReader.ReadInt32(520)];
			head[BlobReader.ReadInt32(524)] = (byte)parts[BlobReader.ReadInt32(528)];
			head[BlobReader.ReadInt32(532)] = (byte)parts[BlobReader.ReadInt32(536)];
			// The sum of three head bytes picks which of two date format strings is used.
			// ParseTimestamp makes the matching choice from its own three-byte sum through a
			// modulo test.
			int selector = (head[BlobReader.ReadInt32(540)] + head[BlobReader.ReadInt32(544)] + head[BlobReader.ReadInt32(548)]) % BlobReader.ReadInt32(552);
			string text = (selector == 0) ? date.ToString(StringTable.GetString(973)) : date.ToString(StringTable.GetString(944));
			string year = date.Year.ToString(StringTable.GetString(1002));
			for (int j = BlobReader.ReadInt32(556); j < BlobReader.ReadInt32(564); j += BlobReader.ReadInt32(560))
			{
				// Each character of the formatted date is stored as one byte. This only
				// round-trips if the format yields ASCII digits.
				middle[j] = (byte)text[j];
			}
			// Four characters of the year string go into fixed tail positions. ParseTimestamp
			// reads them back from the same tail positions.
			tail[BlobReader.ReadInt32(568)] = (byte)year[BlobReader.ReadInt32(572)];
			tail[BlobReader.ReadInt32(576)] = (byte)year[BlobReader.ReadInt32(580)];
			tail[BlobReader.ReadInt32(584)] = (byte)year[BlobReader.ReadInt32(588)];
			tail[BlobReader.ReadInt32(592)] = (byte)year[BlobReader.ReadInt32(596)];
			// The output is laid out as the head, then the middle at offset headLength, then the
			// tail after it. A decoder can locate the middle only by rebuilding headLength from
			// the head bytes.
			byte[] result = new byte[BlobReader.ReadInt32(600)];
			Array.Copy(head, result, headLength);
			Array.Copy(middle, BlobReader.ReadInt32(604), result, headLength, BlobReader.ReadInt32(608));
			Array.Copy(tail, BlobReader.ReadInt32(612), result, headLength + BlobReader.ReadInt32(616), tailLength);
			return result;
		}

		internal static DateTime ParseTimestamp(byte[] data)
		{
			// The position of the date text is found by adding three input bytes. If the input is
			// shorter than any index used here, an IndexOutOfRangeException is thrown.
			int offset = data[BlobReader.ReadInt32(620)] + data[BlobReader.ReadInt32(624)] + data[BlobReader.ReadInt32(628)];
			int tailLength = BlobReader.ReadInt32(632) - (offset + BlobReader.ReadInt32(636));
			byte[] tail = new byte[tailLength];
			for (int i = BlobReader.ReadInt32(652); i < tailLength; i += BlobReader.ReadInt32(660))
			{
				tail[i] = data[offset + BlobReader.ReadInt32(656) + i];
			}
			char[] yearChars = new char[BlobReader.ReadInt32(664)];
			yearChars[BlobReader.ReadInt32(668)] = (char)tail[BlobReader.ReadInt32(672)];
			yearChars[BlobReader.ReadInt32(676)] = (char)tail[BlobReader.ReadInt32(680)];
			yearChars[BlobReader.ReadInt32(684)] = (char)tail[BlobReader.ReadInt32(688)];
			yearChars[BlobReader.ReadInt32(692)] = (char)tail[BlobReader.ReadInt32(696)];
			int year;
			// A failed TryParse leaves 0. DateTime's constructor throws
			// ArgumentOutOfRangeException for a zero year, month or day, so corrupted input fails
			// at construction rather than producing a wrong date.
			int.TryParse(new string(yearChars), out year);
			char[] dayChars = new char[BlobReader.ReadInt32(700)];
			dayChars[BlobReader.ReadInt32(704)] = (char)data[offset + BlobReader.ReadInt32(708)];
			dayChars[BlobReader.ReadInt32(712)] = (char)data[offset + BlobReader.ReadInt32(716)];
			int day;
			int.TryParse(new string(dayChars), out day);
			char[] minuteChars = new char[BlobReader.ReadInt32(720)];
			minuteChars[BlobReader.ReadInt32(724)] = (char)data[offset + BlobReader.ReadInt32(728)];
			minuteChars[BlobReader.ReadInt32(732)] = (char)data[offset + BlobReader.ReadInt32(736)];
			int minute;
			int.TryParse(new string(minuteChars), out minute);
			int month;
			int hour;
			int second;
			// This is the same kind of modulo test on the summed bytes that chose the format in
			// GenerateTimestamp. Each branch reads month, hour and second from different
			// positions, while day and minute are read at shared positions before the branch.
			if (offset % BlobReader.ReadInt32(740) == 0)
			{
				char[] monthChars = new char[BlobReader.ReadInt32(744)];
				monthChars[BlobReader.ReadInt32(748)] = (char)data[offset + BlobReader.ReadInt32(752)];
				monthChars[BlobReader.ReadInt32(756)] = (char)data[offset + BlobReader.ReadInt32(760)];
				int.TryParse(new string(monthChars), out month);
				char[] hourChars = new char[BlobReader.ReadInt32(764)];
				hourChars[BlobReader.ReadInt32(768)] = (char)data[offset + BlobReader.ReadInt32(772)];
				hourChars[BlobReader.ReadInt32(776)] = (char)data[offset + BlobReader.ReadInt32(780)];
				int.TryParse(new string(hourChars), out hour);
				char[] secondChars = new char[BlobReader.ReadInt32(784)];
				secondChars[BlobReader.ReadInt32(788)] = (char)data[offset + BlobReader.ReadInt32(792)];
				secondChars[BlobReader.ReadInt32(796)] = (char)data[offset + BlobReader.ReadInt32(800)];
				int.TryParse(new string(secondChars), out second);
				return new DateTime(year, month, day, hour, minute, second);
			}
			char[] monthText = new char[BlobReader.ReadInt32(804)];
			monthText[BlobReader.ReadInt32(808)] = (char)data[offset + BlobReader.ReadInt32(812)];
			monthText[BlobReader.ReadInt32(816)] = (char)data[offset + BlobReader.ReadInt32(820)];
			int.TryParse(new string(monthText), out month);
			char[] hourText = new char[BlobReader.ReadInt32(824)];
			hourText[BlobReader.ReadInt32(828)] = (char)data[offset + BlobReader.ReadInt32(832)];
			hourText[BlobReader.ReadInt32(836)] = (char)data[offset + BlobReader.ReadInt32(840)];
			int.TryParse(new string(hourText), out hour);
			char[] secondText = new char[BlobReader.ReadInt32(844)];
			// The seconds in this layout start directly at offset.
			secondText[BlobReader.ReadInt32(848)] = (char)data[offset];
			secondText[BlobReader.ReadInt32(852)] = (char)data[offset + BlobReader.ReadInt32(856)];
			int.TryParse(new string(secondText), out second);
			return new DateTime(year, month, day, hour, minute, second);
		}

		internal static string BuildRegistryPath(RegistryHive hive, string productName)
		{
			// Only CurrentUser gets its own prefix. Users shares the LocalMachine prefix, and any
			// other hive returns null.
			if (hive == RegistryHive.CurrentUser)
			{
				// The product name sits between a prefix and a suffix. BuildKeyPath builds the
				// same prefix without the suffix, which gives the parent key that
				// RemoveRegistryEntries deletes.
				return StringTable.GetString(1011) + productName + StringTable.GetString(1024);
			}
			if (hive == RegistryHive.LocalMachine || hive == RegistryHive.Users)
			{
				return StringTable.GetString(1057) + productName + StringTable.GetString(1024);
			}
			return null;
		}

		internal static string BuildKeyPath(RegistryHive hive, string keyName)
		{
			if (hive == RegistryHive.CurrentUser)
			{
				return StringTable.GetString(1011) + keyName;
			}
			if (hive == RegistryHive.LocalMachine || hive == RegistryHive.Users)
			{
				return StringTable.GetString(1057) + keyName;
			}
			return null;
		}

		internal static bool IsRunningAsAdministrator()
		{
			bool result;
			try
			{
				// This checks the Administrator role of the current process token. If anything
				// throws, the result is a fixed value from the blob instead of an error.
				WindowsIdentity identity = WindowsIdentity.GetCurrent();
				using (identity)
				{
					WindowsPrincipal principal = new WindowsPrincipal(identity);
					result = principal.IsInRole(WindowsBuiltInRole.Administrator);
				}
			}
			catch
			{
				result = (BlobReader.ReadInt32(888) != 0);
			}
			return result;
		}

		internal static bool RemoveRegistryEntries(string productName)
		{
			// The machine-hive deletions run only for an administrator. Their empty catch lets a
			// failure there fall through to the HKCU cleanup. Because the 32-bit and 64-bit
			// deletions share one try, a throw in the first skips the second.
			if (IsRunningAsAdministrator())
			{
				try
				{
					using (RegistryKey machine32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
					{
						// The second argument of DeleteSubKeyTree decides whether a missing key
						// throws.
						machine32.DeleteSubKeyTree(BuildKeyPath(RegistryHive.LocalMachine, productName), BlobReader.ReadInt32(904) != 0);
					}
					if (Environment.Is64BitOperatingSystem)
					{
						using (RegistryKey machine64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
						{
							machine64.DeleteSubKeyTree(BuildKeyPath(RegistryHive.LocalMachine, productName), BlobReader.ReadInt32(920) != 0);
						}
					}
				}
				catch
				{
				}
			}
			try
			{
				using (RegistryKey user32 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
				{
					user32.DeleteSubKeyTree(BuildKeyPath(RegistryHive.CurrentUser, productName), BlobReader.ReadInt32(936) != 0);
				}
				if (Environment.Is64BitOperatingSystem)
				{
					using (RegistryKey user64 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
					{
						user64.DeleteSubKeyTree(BuildKeyPath(RegistryHive.CurrentUser, productName), BlobReader.ReadInt32(952) != 0);
					}
				}
			}
			catch
			{
				// Only HKCU failures affect the return value. The success and failure results are
				// both blob flags.
				return BlobReader.ReadInt32(956) != 0;
			}
			return BlobReader.ReadInt32(960) != 0;
		}

		internal static object ReadRegistryValue(string valueName, string productName)
		{
			string path = BuildRegistryPath(RegistryHive.CurrentUser, productName);
			try
			{
				// The default view is tried first, then the 64-bit view on a 64-bit OS. A key that
				// exists but holds no values counts as absent, so the lookup moves on. The method
				// returns null when neither view yields a value, and GetValue also gives null for
				// a missing name.
				using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
				{
					using (RegistryKey key = baseKey.OpenSubKey(path))
					{
						if (key != null && key.ValueCount != 0)
						{
							return key.GetValue(valueName);
						}
					}
				}
			}
			catch
			{
			}
			try
			{
				if (Environment.Is64BitOperatingSystem)
				{
					using (RegistryKey baseKey64 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
					{
						using (RegistryKey key64 = baseKey64.OpenSubKey(path))
						{
							if (key64 != null && key64.ValueCount != 0)
							{
								return key64.GetValue(valueName);
							}
						}
					}
				}
			}
			catch
			{
			}

			return null;
		}

		internal static bool WriteRegistryValue(string valueName, object value, string productName)
		{
			// For an administrator, the unnamed default value of the HKLM product key is deleted
			// in both views. A missing key is skipped and errors are ignored, and nothing is
			// written to HKLM.
			if (IsRunningAsAdministrator())
			{
				string rk = BuildRegistryPath(RegistryHive.LocalMachine, productName);
				try
				{
					using (RegistryKey ck = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
					{
						string rk2 = rk;
						bool writable = BlobReader.ReadInt32(996) != 0;
						using (RegistryKey key = ck.OpenSubKey(rk2, writable))
						{
							if (key != null)
							{
								key.DeleteValue("", BlobReader.ReadInt32(1000) != 0);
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
						using (RegistryKey ck = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
						{
							string rk2 = rk;
							bool writable = BlobReader.ReadInt32(1012) != 0;
							using (RegistryKey key = ck.OpenSubKey(rk2, writable))
							{
								if (key != null)
								{
									key.DeleteValue("", BlobReader.ReadInt32(1016) != 0);
								}
							}
						}
					}
					catch
					{
					}
				}
			}
			string rk3 = BuildRegistryPath(RegistryHive.CurrentUser, productName);
			try
			{
				using (RegistryKey ck3 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
				{
					// CreateSubKey opens the key if it exists and creates it otherwise. The value
					// is written in the default view and then in the 64-bit view, so a failure in
					// the second write leaves the first in place and still returns the failure
					// flag.
					using (RegistryKey key2 = ck3.CreateSubKey(rk3))
					{
						key2.SetValue(valueName, value);
					}
				}
				if (Environment.Is64BitOperatingSystem)
				{
					using (RegistryKey ck3 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
					{
						using (RegistryKey key3 = ck3.CreateSubKey(rk3))
						{
							key3.SetValue(valueName, value);
						}
					}
				}
			}
			catch
			{
				return BlobReader.ReadInt32(1040) != 0;
			}
			return BlobReader.ReadInt32(1044) != 0;
		}

		internal static byte[] RsaEncryptText(string text)
		{
			// The text is encoded as UTF-16 before encryption. RsaDecryptToText decodes with the
			// same encoding. A ciphertext too long for the key or padding makes RsaEncrypt return
			// null.
			UnicodeEncoding encoding = new UnicodeEncoding();
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			rsa.FromXmlString(StringTable.GetString(1104));
			return RsaEncrypt(encoding.GetBytes(text), rsa.ExportParameters(BlobReader.ReadInt32(1048) != 0));
		}

		internal static string RsaDecryptToText(byte[] data)
		{
			if (data != null)
			{
				UnicodeEncoding encoding = new UnicodeEncoding();
				RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
				rsa.FromXmlString(StringTable.GetString(1104));
				// If decryption fails, RsaDecrypt returns null, and passing null to
				// UnicodeEncoding.GetString throws ArgumentNullException. A null input array gives
				// an empty string instead.
				return encoding.GetString(RsaDecrypt(data, rsa.ExportParameters(BlobReader.ReadInt32(1052) != 0)));
			}
			return string.Empty;
		}

		private static byte[] RsaEncrypt(byte[] data, RSAParameters parameters)
		{
			byte[] result;
			try
			{
				RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
				using (rsa)
				{
					rsa.ImportParameters(parameters);
					// The boolean passed to Encrypt and Decrypt selects OAEP or PKCS#1 v1.5
					// padding, so both methods must pass the same flag. Any CryptographicException
					// becomes a null result.
					result = rsa.Encrypt(data, BlobReader.ReadInt32(1056) != 0);
				}
			}
			catch
			{
				result = null;
			}
			return result;
		}

		private static byte[] RsaDecrypt(byte[] data, RSAParameters parameters)
		{
			byte[] result;
			try
			{
				RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
				using (rsa)
				{
					rsa.ImportParameters(parameters);
					result = rsa.Decrypt(data, BlobReader.ReadInt32(1060) != 0);
				}
			}
			catch
			{
				result = null;
			}
			return result;
		}
	}
}
