using System;
using Microsoft.Win32;
namespace Licensing
{
	internal partial class LicenseManager2
	{
		#region Methods: public

		/// <summary>
		/// Gets an integer value from the license verifier.
		/// </summary>
		/// <returns>The value, or 0 if there's an error.</returns>
		public int FetchInt()
		{
			// Every failure, including a parse error, returns 0 and stores the exception under
			// GET_LICENSING_VERSION.
			int version = 0;
			try
			{
				//Create Xml parameters data
				string[] parName = new string[]
				{
					"SIGNER_ID",
					"PUBLIC_KEY",
					"LICENSE_XML",
				};

				string[] parValue = new string[]
				{
					Encrypt(BuildKey()),
					Convert.ToBase64String(GetDefaultLicensePublicKeyData()),
					ClientId,
				};

				string result = PostRequest(StringTable.GetString(22657), parName, parValue);

				if (!TextUtil.IsEmpty(result))
				{
					result = Decrypt(result);
					if (!TextUtil.IsEmpty(result))
					{
						// The decrypted reply must be a plain integer. Anything else throws and is
						// recorded below.
						version = int.Parse(result);
					}
				}
			}
			catch (Exception ex)
			{
				Errors[ErrorKey.GET_LICENSING_VERSION] = ex;
			}
			return version;
		}

		/// <summary>
		/// Gets a boolean value from the license verifier.
		/// </summary>
		/// <returns>The value, or false if there's an error.</returns>
		public bool FetchBool()
		{
			bool value = false;
			try
			{
				//Create Xml parameters data
				string[] parName = new string[]
				{
					"SIGNER_ID",
					"PUBLIC_KEY",
					"LICENSE_XML",
				};

				string[] parValue = new string[]
				{
					Encrypt(BuildKey()),
					Convert.ToBase64String(GetDefaultLicensePublicKeyData()),
					ClientId,
				};

				string result = PostRequest(StringTable.GetString(22712), parName, parValue);

				if (!TextUtil.IsEmpty(result))
				{
					result = Decrypt(result);
					if (!TextUtil.IsEmpty(result))
					{
						// bool.Parse accepts only "True" or "False", ignoring case and surrounding
						// white space. Any other text is treated as an error.
						value = bool.Parse(result);
					}
				}
			}
			catch (Exception ex)
			{
				Errors[ErrorKey.GET_BOOL_VALUE] = ex;
			}
			return value;
		}

		/// <summary>
		/// Gets a string from the license verifier.
		/// </summary>
		/// <returns>The string. If there's an error, null is returned.</returns>
		public string FetchString()
		{
			try
			{
				EnsureLoaded();

				//Create Xml parameters
				string[] parName = new string[]
				{
					"LICENSE_XML",
				};

				string[] parValue = new string[]
				{
					ClientId,
				};

				// This reply is neither encrypted nor decrypted. It is returned as received, and
				// an empty reply yields null.
				string result = PostRequest(StringTable.GetString(22749), parName, parValue);

				if (!TextUtil.IsEmpty(result))
				{
					return result;
				}
			}
			catch (Exception ex)
			{
				Errors[ErrorKey.GET_HUMANREADABLECONFIG] = ex;
			}
			return null;
		}

		/// <summary>
		/// Asks the verifier whether the license is valid. Returns the machine code if so,
		/// otherwise removes the registry key and returns null.
		/// </summary>
		public string ResolveLicense()
		{
			bool valid = false;
			try
			{
				//Check the state
				EnsureValid();

				// CreateKey can throw when the HKCU attempt fails. That exception is caught below
				// and recorded as GET_REGISTRY_PROTECTED.
				if (InitializeRegistry())
				{
					//Create Xml parameters
					string[] parName = new string[]
					{
						"SIGNER_ID",
						"PUBLIC_KEY",
						"LICENSE_XML",
					};

					string[] parValue = new string[]
					{
						Encrypt(BuildKey()),
						Convert.ToBase64String(GetDefaultLicensePublicKeyData()),
						ClientId,
					};

					string result = PostRequest(StringTable.GetString(4560), parName, parValue);

					if (!TextUtil.IsEmpty(result))
					{
						result = Decrypt(result);
						if (!TextUtil.IsEmpty(result))
						{
							valid = bool.Parse(result);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Errors[ErrorKey.GET_REGISTRY_PROTECTED] = ex;
			}
			// Any outcome other than a confirmed true removes the marker key. That includes an
			// exception, an empty reply and a failed InitializeRegistry.
			if (valid)
			{
				return DecryptPayload();
			}
			DeleteRegistryKey();
			return null;
		}

		/// <summary>
		/// Returns the machine code if the registry key can be created, otherwise null.
		/// </summary>
		public string ReadLicense()
		{
			try
			{
				//Check the state
				EnsureValid();

				if (InitializeRegistry())
				{
					return DecryptPayload();
				}
			}
			catch (Exception ex)
			{
				Errors[ErrorKey.GET_REGISTRY] = ex;
			}
			return null;
		}

		/// <summary>
		/// Builds a key from the license key and the given suffix.
		/// </summary>
		public string BuildKey(string suffix)
		{
			// LicenseKey and the suffix are joined before parsing, so the same pair always gives
			// the same key.
			return TextUtil.ParseGuid(LicenseKey + suffix);
		}

		/// <summary>
		/// Runs a request against the verifier and returns the exception it raised, or null.
		/// </summary>
		public Exception TryRunProbe()
		{
			Exception tryException = null;
			try
			{
				string[] parName = new string[]
				{
					"LICENSE_XML",
				};
				string[] parValue = new string[]
				{
					ClientId,
				};
				// The reply is discarded. Only whether the request throws matters.
				PostRequest(StringTable.GetString(23057), parName, parValue);
			}
			catch (Exception ex)
			{
				tryException = ex;
			}
			return tryException;
		}

		public bool ReadTrialFlag()
		{
			try
			{
				string[] parName = new string[]
				{
					"SIGNER_ID",
					"PUBLIC_KEY",
					"LICENSE_XML",
				};

				// The raw LicenseKey is encrypted here, unlike the BuildKey() value sent by
				// FetchInt, FetchBool and ResolveLicense.
				string[] parValue = new string[]
				{
					Encrypt(LicenseKey),
					Convert.ToBase64String(GetDefaultLicensePublicKeyData()),
					ClientId,
				};

				string result = PostRequest(StringTable.GetString(23094), parName, parValue);

				if (!TextUtil.IsEmpty(result))
				{
					result = Decrypt(result);
					if (!TextUtil.IsEmpty(result))
					{
						return bool.Parse(result);
					}
				}
			}
			catch (Exception ex)
			{
				Errors[ErrorKey.GET_TRIAL_FLAG] = ex;
			}
			return false;
		}

		public bool ReadActiveFlag()
		{
			try
			{
				string[] parName = new string[]
				{
					"SIGNER_ID",
					"PUBLIC_KEY",
					"LICENSE_XML",
				};

				string[] parValue = new string[]
				{
					Encrypt(LicenseKey),
					Convert.ToBase64String(GetDefaultLicensePublicKeyData()),
					ClientId,
				};

				string result = PostRequest(StringTable.GetString(23121), parName, parValue);

				if (!TextUtil.IsEmpty(result))
				{
					result = Decrypt(result);
					if (!TextUtil.IsEmpty(result))
					{
						return bool.Parse(result);
					}
				}
			}
			catch (Exception ex)
			{
				Errors[ErrorKey.GET_ACTIVE_FLAG] = ex;
			}
			return false;
		}
		#endregion Methods: public

		#region Version methods
		internal string DecryptPayload()
		{
			try
			{
				// The machine code depends only on PrimaryKey and KeyData, so the same stored key
				// data always yields the same code. The result is the derived ID followed by
				// PrimaryKey itself.
				byte[] machineID = CryptoUtil.HashChunks(new byte[][]
				{
					PrimaryKey,
					KeyData,
				}, 64);
				machineID = TextUtil.TakeEverySecondByte(machineID);

				byte[] machineIDWithKey = TextUtil.ConcatArrays(new byte[][]
				{
					machineID,
					PrimaryKey,
				});

				string machineIDStr = TextUtil.EncodeBase32(machineIDWithKey);
				machineIDStr = TextUtil.ChunkWithSeparator(machineIDStr, "PtDKa4kp614HNmTu1bC", 25, true);

				return machineIDStr;
			}
			catch
			{
			}
			return null;
		}
		#endregion Version methods

		#region State validation
		private void EnsureValid()
		{
			if (!EnsureLoaded())
			{
				Exception licEx = GetError(ErrorKey.LICENSING_INIT);
				if (licEx != null)
				{
					// The recorded initialization error is rethrown when there is one. Otherwise a
					// generic exception is thrown, so callers always get an exception when loading
					// fails.
					throw licEx;
				}
				throw new Exception(StringTable.GetString(22830));
			}
		}
		#endregion State validation

		#region License verification
		/// <summary>
		/// Returns true if the payload's signature matches its content, false otherwise.
		/// </summary>
		internal bool VerifyPayload(string payload)
		{
			byte[] signature;
			byte[] x;
			try
			{
				byte[] payloadData = TextUtil.DecodeBase32(payload);

				signature = new byte[16];
				Buffer.BlockCopy(payloadData, 0, signature, 0, signature.Length);

				// The payload must be at least 64 bytes. With fewer, the length is negative, the
				// constructor throws and the method returns false. The signature comes from bytes
				// 0–15 and the content from byte 64 on, so bytes 16–63 are never read here.
				x = new byte[payloadData.Length - 64];
				Buffer.BlockCopy(payloadData, 64, x, 0, x.Length);

				byte[] hash = CryptoUtil.HashChunks(new byte[][]
				{
					x,
					KeyData,
				}, 48);
				hash = TextUtil.TakeEverySecondByte(hash);

				// Only the first 16 bytes of the hash are compared with the signature, so the two
				// byte arrays must both be at least 16 long. Any shorter array throws, and the
				// outer catch turns that into false.
				if (!TextUtil.RangesEqual(signature, 0, hash, 0, signature.Length))
				{
					return false;
				}

				//Accept the license
				SetLicenseData(x);

				// Clearing LicenseKey does not change the registry path, because PendingKey has
				// already been cached by then.
				LicenseKey = string.Empty;
				LastError = ErrorKey.NONE;
				LoadStatus = ErrorSource.LICENSING_VERIFIED;

				return true;
			}
			catch
			{
			}
			return false;
		}
		#endregion License verification

		#region Registry access
		private void EnsureRegistryPath()
		{
			if (PendingKey == null)
			{
				// PendingKey is computed once, from LicenseKey at first use. Later changes to
				// LicenseKey do not move the registry path until PendingKey is reset to null.
				PendingKey = TextUtil.ParseGuid(LicenseKey, true);
			}
		}

		/// <summary>
		/// Checks if the protected Registry key exists
		/// </summary>
		internal bool IsRegistered()
		{
			try
			{
				EnsureRegistryPath();
				return KeyExists(PendingKey);
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Checks if the specified protected Registry key exists
		/// </summary>
		/// <returns>True if the protected Registry key exists, false if otherwise</returns>
		public virtual bool KeyExists(string verificationRegyKey)
		{
			RegistryKey hkcr;
			try
			{
				// Opening an existing key in either hive counts as registered. HKCR is checked
				// first.
				hkcr = Registry.ClassesRoot.OpenSubKey("VirtualStore\\MACHINE\\SOFTWARE\\Wow6432Node\\Arction\\" + verificationRegyKey);
				if (hkcr != null)
				{
					hkcr.Close();
					return true;
				}
			}
			catch
			{
			}

			RegistryKey hkcu;
			try
			{
				hkcu = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Arction\\" + verificationRegyKey);
				if (hkcu != null)
				{
					hkcu.Close();
					return true;
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Creates the protected Registry key
		/// </summary>
		internal bool InitializeRegistry()
		{
			EnsureRegistryPath();
			return CreateKey(PendingKey);
		}

		/// <summary>
		/// Create the specified protected Registry key
		/// </summary>
		/// <returns>True if the Registry key already exists or could be created, false if otherwise</returns>
		public virtual bool CreateKey(string verificationRegyKey)
		{
			RegistryKey hkcr;

			//Try HKEY_CLASSES_ROOT first
			try
			{
				// HKCR is tried first. HKCU is only reached when this attempt throws or returns
				// null.
				hkcr = Registry.ClassesRoot.CreateSubKey("VirtualStore\\MACHINE\\SOFTWARE\\Wow6432Node\\Arction\\" + verificationRegyKey);
				if (hkcr != null)
				{
					hkcr.Close();
					return true;
				}
			}
			catch
			{
				//Do nothing.
			}

			RegistryKey hkcu;

			//Then HKEY_CURRENT_USER
			try
			{
				hkcu = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Arction\\" + verificationRegyKey);
				if (hkcu != null)
				{
					hkcu.Close();
					return true;
				}
			}
			catch (Exception ex)
			{
				// Unlike the HKCR attempt, a failure here propagates to the caller, which must
				// catch it.
				throw new Exception("Local Registry admin access failed: " + ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Removes the protected Registry key
		/// </summary>
		public bool DeleteRegistryKey()
		{
			try
			{
				EnsureRegistryPath();
				return DeleteKey(PendingKey);
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Removes the specified protected Registry key
		/// </summary>
		public virtual bool DeleteKey(string verificationRegyKey)
		{
			bool hkcrOk = false;
			bool hkcuOk = false;

			//Try to delete both keys
			try
			{
				// With throwOnMissingSubKey set to false, a missing key counts as success. The
				// method returns true if either delete did not throw.
				Registry.ClassesRoot.DeleteSubKey("VirtualStore\\MACHINE\\SOFTWARE\\Wow6432Node\\Arction\\" + verificationRegyKey, false);
				hkcrOk = true;
			}
			catch
			{
			}
			try
			{
				Registry.CurrentUser.DeleteSubKey("SOFTWARE\\Arction\\" + verificationRegyKey, false);
				hkcuOk = true;
			}
			catch
			{
			}
			return hkcrOk || hkcuOk;
		}
		#endregion Registry access
	}
}
