/*
 * Sends license requests to a server and provides text helpers for this partial license manager
 * class. Each online method builds two parallel arrays: parameter names from StringTable and
 * values made of encrypted inputs, machine identity and ClientId. It posts them through
 * PostRequest to an endpoint named by StringTable and decrypts the reply, then stores it in
 * Content, returns it or parses it. Any exception is recorded in Errors and the method returns its
 * default value. Constants and array sizes come from BlobReader.ReadInt32, so their values are not
 * visible here.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Licensing
{
	internal partial class LicenseManager2
	{
		/// <summary>
		/// Treats ChecksumBytes as a bit array. The value is first reduced by an offset, then split
		/// into a byte index (quotient) and a bit position (remainder). EnsureLoaded runs only when
		/// IsInitialized is false, and its failure ends the test early. With highOrder set, an
		/// unset bit can still give a result: the whole byte is compared against a shifted mask,
		/// and later bytes are scanned for any nonzero entry. Every exception is swallowed, and the
		/// method then returns the final default.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		public bool TestBit(int value, bool highOrder)
		{
			if (!this.IsInitialized)
			{
				if (!this.EnsureLoaded())
				{
					return BlobReader.ReadInt32(14668) != 0;
				}
			}
			if (this.ChecksumBytes == null)
			{
				return BlobReader.ReadInt32(14672) != 0;
			}
			try
			{
				value -= BlobReader.ReadInt32(14676);
				int index = value / BlobReader.ReadInt32(14680);
				int bit = value % BlobReader.ReadInt32(14684);
				// Only the upper bound is checked here. A negative index from the subtraction
				// throws IndexOutOfRangeException, which the empty catch turns into the final
				// default.
				if (index >= this.ChecksumBytes.Length)
				{
					return BlobReader.ReadInt32(14688) != 0;
				}
				bool flag = (this.ChecksumBytes[index] & BlobReader.ReadInt32(14692) << (bit & BlobReader.ReadInt32(14696))) > BlobReader.ReadInt32(14700);
				if (flag)
				{
					// The flag is true at this point, so a set bit is reported directly without
					// the high-order checks.
					return flag;
				}
				if (highOrder)
				{
					int mask = BlobReader.ReadInt32(14704) << (bit & BlobReader.ReadInt32(14708));
					if (this.ChecksumBytes[index] > mask)
					{
						return BlobReader.ReadInt32(14712) != 0;
					}
					// The scan starts after the current byte, and its start offset and step both
					// come from BlobReader.
					for (int i = index + BlobReader.ReadInt32(14716); i < this.ChecksumBytes.Length; i += BlobReader.ReadInt32(14724))
					{
						if (this.ChecksumBytes[i] != 0)
						{
							return BlobReader.ReadInt32(14720) != 0;
						}
					}
				}
			}
			catch
			{
			}
			return BlobReader.ReadInt32(14728) != 0;
		}

		/// <summary>
		/// A null compName is rejected, while a null medName is sent as an empty string. Each name
		/// in args pairs with the value at the same index in args2.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		public bool TryActivate(string compName, string medName)
		{
			if (compName == null)
			{
				throw new ArgumentNullException(StringTable.GetString(22412));
			}
			if (medName == null)
			{
				medName = string.Empty;
			}
			bool flag = BlobReader.ReadInt32(14732) != 0;
			try
			{
				string[] args = new string[BlobReader.ReadInt32(14736)];
				args[BlobReader.ReadInt32(14740)] = StringTable.GetString(22412);
				args[BlobReader.ReadInt32(14744)] = StringTable.GetString(20138);
				args[BlobReader.ReadInt32(14748)] = StringTable.GetString(19852);
				args[BlobReader.ReadInt32(14752)] = StringTable.GetString(19887);
				string[] args2 = new string[BlobReader.ReadInt32(14756)];
				args2[BlobReader.ReadInt32(14760)] = this.Encrypt(compName);
				args2[BlobReader.ReadInt32(14764)] = this.Encrypt(medName);
				args2[BlobReader.ReadInt32(14768)] = this.GenerateMachineIdText();
				args2[BlobReader.ReadInt32(14772)] = this.ClientId;
				string text = this.PostRequest(StringTable.GetString(22435), args, args2);
				text = this.Decrypt(text);
				// The decrypted reply replaces Content only if it is non-null and longer than the
				// BlobReader threshold. A shorter reply leaves Content unchanged and returns the
				// default.
				if (text != null && text.Length > BlobReader.ReadInt32(14776))
				{
					this.Content = text;
					return BlobReader.ReadInt32(14780) != 0;
				}
			}
			catch (Exception value)
			{
				// Errors stores only the most recent exception for each ErrorKey, so a later
				// failure overwrites an earlier one.
				this.Errors[(ErrorKey)BlobReader.ReadInt32(14784)] = value;
			}
			return flag;
		}

		/// <summary>
		/// Returns the decrypted reply without checking its length or content, or null when the
		/// request or decryption throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		public string FetchLicenseInfo(string compName)
		{
			if (compName == null)
			{
				throw new ArgumentNullException(StringTable.GetString(22412));
			}
			string result = null;
			try
			{
				string[] args = new string[BlobReader.ReadInt32(14788)];
				args[BlobReader.ReadInt32(14792)] = StringTable.GetString(22412);
				args[BlobReader.ReadInt32(14796)] = StringTable.GetString(19887);
				string[] args2 = new string[BlobReader.ReadInt32(14800)];
				args2[BlobReader.ReadInt32(14804)] = this.Encrypt(compName);
				args2[BlobReader.ReadInt32(14808)] = this.ClientId;
				string text = this.PostRequest(StringTable.GetString(22478), args, args2);
				string result2 = this.Decrypt(text);
				return result2;
			}
			catch (Exception value)
			{
				this.Errors[(ErrorKey)BlobReader.ReadInt32(14812)] = value;
			}
			return result;
		}

		/// <summary>
		/// Sends the same fields to a different endpoint as UpdateLicense. Unlike UpdateLicense, it
		/// accepts a reply even when the reply equals the current LicenseKey.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[Obsolete("Use the UpdateLicense method instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool RenewLicense(string medName)
		{
			if (medName == null)
			{
				medName = string.Empty;
			}
			bool flag = BlobReader.ReadInt32(14816) != 0;
			try
			{
				string[] args = new string[BlobReader.ReadInt32(14820)];
				args[BlobReader.ReadInt32(14824)] = StringTable.GetString(19829);
				args[BlobReader.ReadInt32(14828)] = StringTable.GetString(20138);
				args[BlobReader.ReadInt32(14832)] = StringTable.GetString(19852);
				args[BlobReader.ReadInt32(14836)] = StringTable.GetString(19887);
				string[] args2 = new string[BlobReader.ReadInt32(14840)];
				args2[BlobReader.ReadInt32(14844)] = this.Encrypt(this.LicenseKey);
				args2[BlobReader.ReadInt32(14848)] = this.Encrypt(medName);
				args2[BlobReader.ReadInt32(14852)] = this.GenerateMachineIdText();
				args2[BlobReader.ReadInt32(14856)] = this.ClientId;
				string text = this.PostRequest(StringTable.GetString(22519), args, args2);
				text = this.Decrypt(text);
				if (text != null && text.Length > BlobReader.ReadInt32(14860))
				{
					this.Content = text;
					return BlobReader.ReadInt32(14864) != 0;
				}
			}
			catch (Exception value)
			{
				this.Errors[(ErrorKey)BlobReader.ReadInt32(14868)] = value;
			}
			return flag;
		}

		[MethodImpl(MethodImplOptions.PreserveSig)]
		public bool UpdateLicense(string medName)
		{
			if (medName == null)
			{
				medName = string.Empty;
			}
			bool flag = BlobReader.ReadInt32(14872) != 0;
			try
			{
				string[] args = new string[BlobReader.ReadInt32(14876)];
				args[BlobReader.ReadInt32(14880)] = StringTable.GetString(19829);
				args[BlobReader.ReadInt32(14884)] = StringTable.GetString(20138);
				args[BlobReader.ReadInt32(14888)] = StringTable.GetString(19852);
				args[BlobReader.ReadInt32(14892)] = StringTable.GetString(19887);
				string[] args2 = new string[BlobReader.ReadInt32(14896)];
				args2[BlobReader.ReadInt32(14900)] = this.Encrypt(this.LicenseKey);
				args2[BlobReader.ReadInt32(14904)] = this.Encrypt(medName);
				args2[BlobReader.ReadInt32(14908)] = this.GenerateMachineIdText();
				args2[BlobReader.ReadInt32(14912)] = this.ClientId;
				string text = this.PostRequest(StringTable.GetString(22544), args, args2);
				text = this.Decrypt(text);
				// A reply identical to the current LicenseKey is not treated as an update, so
				// Content is left as it was.
				if (text != null && text.Length > BlobReader.ReadInt32(14916) && this.LicenseKey != text)
				{
					this.Content = text;
					return BlobReader.ReadInt32(14920) != 0;
				}
			}
			catch (Exception value)
			{
				this.Errors[(ErrorKey)BlobReader.ReadInt32(14924)] = value;
			}
			return flag;
		}

		[MethodImpl(MethodImplOptions.PreserveSig)]
		public string EncodeBase64(byte[] arr)
		{
			return Convert.ToBase64String(arr);
		}

		/// <summary>
		/// Convert.FromBase64String throws FormatException on malformed input, and this method does
		/// not catch it.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		public byte[] DecodeBase64(string str)
		{
			return Convert.FromBase64String(str);
		}

		[MethodImpl(MethodImplOptions.PreserveSig)]
		public string BytesToText(byte[] arr)
		{
			return TextUtil.EncodeBase32(arr);
		}

		[MethodImpl(MethodImplOptions.PreserveSig)]
		public byte[] TextToBytes(string str)
		{
			return TextUtil.DecodeBase32(str);
		}

		/// <summary>
		/// Converts Base64 input into TextUtil's base-32 text. Any decoding exception gives null
		/// instead of propagating.
		/// </summary>
		public string DecodeBase64Text(string str)
		{
			string result = null;
			try
			{
				byte[] array = Convert.FromBase64String(str);
				if (array != null)
				{
					result = TextUtil.EncodeBase32(array);
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Works in the opposite direction to DecodeBase64Text: it reads base-32 text and returns
		/// Base64. Failures give null.
		/// </summary>
		public string EncodeBase64Text(string str64)
		{
			string result = null;
			try
			{
				byte[] array = TextUtil.DecodeBase32(str64);
				if (array != null)
				{
					result = Convert.ToBase64String(array);
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Calls EnsureLoaded before reading Comment. The key/value table then comes from
		/// ParseKeyValues, so it may be empty or null under the rules there.
		/// </summary>
		[ComVisible(false)]
		public Hashtable ParseData(string delimiter)
		{
			bool flag = this.EnsureLoaded();
			return LicenseManager2.ParseKeyValues(this.Comment, delimiter);
		}

		/// <summary>
		/// Null or empty text, key or delimiter returns null. Both the key and the text are
		/// prefixed with the delimiter, so a key at the very start of the text is found the same
		/// way as one that follows a delimiter.
		/// </summary>
		public static string ExtractBetween(string text, string key, string delimiter)
		{
			if (text == null || text == "")
			{
				return null;
			}
			if (delimiter == null || delimiter == "")
			{
				return null;
			}
			if (key == null || key == "")
			{
				return null;
			}
			string value = delimiter + key;
			string source = delimiter + text;
			int num = BlobReader.ReadInt32(14928);
			while (num < source.Length)
			{
				// Each search begins where the last one stopped, so a key that also appears inside
				// a longer name is skipped and the search continues.
				num = source.IndexOf(value, num);
				if (num == BlobReader.ReadInt32(14932))
				{
					return null;
				}
				num += value.Length;
				// The character after the matched key must equal a BlobReader value. Otherwise the
				// position advances and the loop searches again.
				if (source[num] != BlobReader.ReadInt32(14936))
				{
					num += BlobReader.ReadInt32(14940);
				}
				else
				{
					num += BlobReader.ReadInt32(14944);
					// The value runs up to the next delimiter, or to the end of the text when no
					// delimiter follows.
					int num2 = source.IndexOf(delimiter, num);
					if (num2 == BlobReader.ReadInt32(14948))
					{
						return source.Substring(num);
					}
					return source.Substring(num, num2 - num);
				}
			}
			return null;
		}

		public string ExtractValue(string key, string delimiter)
		{
			return LicenseManager2.ExtractBetween(this.Comment, key, delimiter);
		}

		/// <summary>
		/// Splits the text on the delimiter, then splits each part at the first occurrence of a
		/// BlobReader character. Parts whose position test fails are skipped. A repeated key
		/// overwrites the earlier value in the Hashtable. Empty input gives an empty table, and any
		/// exception gives null rather than a partial table.
		/// </summary>
		public static Hashtable ParseKeyValues(string lastErrorsPackage, string delimiter)
		{
			try
			{
				Hashtable hashtable = new Hashtable();
				if (TextUtil.IsEmpty(lastErrorsPackage))
				{
					return hashtable;
				}
				string[] separators = new string[BlobReader.ReadInt32(14952)];
				separators[BlobReader.ReadInt32(14956)] = delimiter;
				string[] array = TextUtil.SplitByStrings(lastErrorsPackage, separators);
				for (int i = BlobReader.ReadInt32(14960); i < array.Length; i += BlobReader.ReadInt32(14980))
				{
					string text = array[i];
					int num = text.IndexOf((char)BlobReader.ReadInt32(14964));
					if (num >= BlobReader.ReadInt32(14968))
					{
						string text2 = text.Substring(BlobReader.ReadInt32(14972), num);
						string value = text.Substring(num + BlobReader.ReadInt32(14976));
						hashtable[text2] = value;
					}
				}
				return hashtable;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Masks Flags with a BlobReader constant. When the masked result differs from a second
		/// constant, the Counter is reset.
		/// </summary>
		public void VerifyTamper()
		{
			bool flag = this.EnsureLoaded();
			if (((int)this.Flags & BlobReader.ReadInt32(14984)) != BlobReader.ReadInt32(14988))
			{
				this.Counter.Reset();
			}
		}

		/// <summary>
		/// Uses the same Flags test as VerifyTamper. When it passes, the result is
		/// Counter.IsLocked; otherwise it is a default from BlobReader.
		/// </summary>
		[Obsolete("Instead, validate the license using the CryptoLicense.Status property and check for a status code of LicenseStatus.EvaluationTampered")]
		public bool IsEvaluationTampered()
		{
			bool flag = this.EnsureLoaded();
			if (((int)this.Flags & BlobReader.ReadInt32(14992)) != BlobReader.ReadInt32(14996))
			{
				return this.Counter.IsLocked;
			}
			return BlobReader.ReadInt32(15000) != 0;
		}

		/// <summary>
		/// An empty reply, before or after decryption, keeps the default. Text that bool.Parse
		/// cannot read throws FormatException, which is recorded in Errors.
		/// </summary>
		public bool CheckActivation2()
		{
			bool result = BlobReader.ReadInt32(15004) != 0;
			try
			{
				string[] args = new string[BlobReader.ReadInt32(15008)];
				args[BlobReader.ReadInt32(15012)] = StringTable.GetString(19829);
				args[BlobReader.ReadInt32(15016)] = StringTable.GetString(19887);
				string[] args2 = new string[BlobReader.ReadInt32(15020)];
				args2[BlobReader.ReadInt32(15024)] = this.Encrypt(this.LicenseKey);
				args2[BlobReader.ReadInt32(15028)] = this.ClientId;
				string text = this.PostRequest(StringTable.GetString(22571), args, args2);
				if (!TextUtil.IsEmpty(text))
				{
					text = this.Decrypt(text);
					if (!TextUtil.IsEmpty(text))
					{
						result = bool.Parse(text);
					}
				}
			}
			catch (Exception value)
			{
				this.Errors[(ErrorKey)BlobReader.ReadInt32(15032)] = value;
			}
			return result;
		}

		/// <summary>
		/// Sends an encrypted BuildKey result together with the raw machine id as Base64, rather
		/// than the text form used by activation. A reply that int.Parse rejects for format or
		/// overflow is recorded in Errors, and the default day count is returned.
		/// </summary>
		public int GetTrialDays()
		{
			int result = BlobReader.ReadInt32(15036);
			try
			{
				string[] args = new string[BlobReader.ReadInt32(15040)];
				args[BlobReader.ReadInt32(15044)] = StringTable.GetString(19829);
				args[BlobReader.ReadInt32(15048)] = StringTable.GetString(19852);
				args[BlobReader.ReadInt32(15052)] = StringTable.GetString(19887);
				string[] args2 = new string[BlobReader.ReadInt32(15056)];
				args2[BlobReader.ReadInt32(15060)] = this.Encrypt(this.BuildKey());
				args2[BlobReader.ReadInt32(15064)] = Convert.ToBase64String(this.GenerateMachineId());
				args2[BlobReader.ReadInt32(15068)] = this.ClientId;
				string text = this.PostRequest(StringTable.GetString(22606), args, args2);
				if (!TextUtil.IsEmpty(text))
				{
					text = this.Decrypt(text);
					if (!TextUtil.IsEmpty(text))
					{
						result = int.Parse(text);
					}
				}
			}
			catch (Exception value)
			{
				this.Errors[(ErrorKey)BlobReader.ReadInt32(15072)] = value;
			}
			return result;
		}
	}
}
