/*
 * Loads and saves a license key string through a storage kind chosen by CurrentKind: a plain file,
 * a registry value, an assembly resource, or an isolated storage file. TryLoad fills Content and
 * TrySave writes LicenseKey. Each returns a success flag and records exceptions in the Errors
 * dictionary rather than letting them escape. CopyFrom and CopyStateFrom duplicate another
 * instance's fields and move its handles, worker thread and stop signal to this instance, leaving
 * the source without them. Flag bits in Flags back the assembly-related properties, and numeric
 * constants and message texts come from BlobReader and StringTable lookups.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Resources;
using System.Text;
using Microsoft.Win32;
namespace Licensing
{
	internal partial class LicenseManager2
	{
		/// <summary>
		/// The getter calls EnsureLoaded first. The setter requires IsInitialized and keeps a Flags
		/// bit in step with the identity: a mask clears it when the value is null, and an OR sets
		/// it otherwise.
		/// </summary>
		[ComVisible(false)]
		public AssemblyName AssemblyName
		{
			get
			{
				this.EnsureLoaded();
				return this.AssemblyIdentity;
			}
			set
			{
				if (!this.IsInitialized)
				{
					throw new InvalidOperationException(StringTable.GetString(17803));
				}
				this.AssemblyIdentity = value;
				if (value == null)
				{
					this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(14156));
					return;
				}
				this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(14160));
			}
		}
		/// <summary>
		/// Masks Flags with one constant and compares the result with a second, giving 0 or 1. That
		/// result is then compared with a third constant, so the returned sense depends on those
		/// three BlobReader values.
		/// </summary>
		[ComVisible(false)]
		public bool IsAssemblyBound
		{
			get
			{
				this.EnsureLoaded();
				return (((int)this.Flags & BlobReader.ReadInt32(14164)) == BlobReader.ReadInt32(14168) ? 1 : 0) == BlobReader.ReadInt32(14172);
			}
		}
		/// <summary>
		/// The getter tests a Flags bit the same way as IsAssemblyBound. The setter requires
		/// IsInitialized, then clears the bit through a mask for false or ORs it in for true.
		/// </summary>
		[ComVisible(false)]
		public bool IsResourceBacked
		{
			get
			{
				this.EnsureLoaded();
				return (((int)this.Flags & BlobReader.ReadInt32(14176)) == BlobReader.ReadInt32(14180) ? 1 : 0) == BlobReader.ReadInt32(14184);
			}
			set
			{
				if (!this.IsInitialized)
				{
					throw new InvalidOperationException(StringTable.GetString(17803));
				}
				if (!value)
				{
					this.Flags = (ActivationFlags)((int)this.Flags & BlobReader.ReadInt32(14188));
					return;
				}
				this.Flags = (ActivationFlags)((int)this.Flags | BlobReader.ReadInt32(14192));
			}
		}
		/// <summary>
		/// Reads and writes LicenseAssembly directly without EnsureLoaded. TryLoad's resource
		/// branch relies on this field after calling FindCallingAssembly.
		/// </summary>
		public Assembly Assembly
		{
			get
			{
				return this.LicenseAssembly;
			}
			set
			{
				this.LicenseAssembly = value;
			}
		}
		/// <summary>
		/// Performs a full copy: CopyStateFrom alone leaves LoadStatus untouched, so this method
		/// copies it afterwards.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), ComVisible(false)]
		public void CopyFrom(LicenseManager2 source)
		{
			this.CopyStateFrom(source);
			this.LoadStatus = source.LoadStatus;
		}
		/// <summary>
		/// CopyFields runs first and ends in ClearCache, and only then is the source's cache object
		/// taken over. The cache and childLink objects stay shared with the source, but their
		/// storage back-references are pointed at this instance. The handles are moved last.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		public virtual void CopyStateFrom(LicenseManager2 source)
		{
			this.CopyFields(source);
			this.LicenseKey = source.LicenseKey;
			this.cache = source.cache;
			if (this.cache != null)
			{
				this.cache.storage = this;
			}
			this.childLink = source.childLink;
			if (this.childLink != null)
			{
				this.childLink.storage = this;
			}
			this.LastError = source.LastError;
			this.TransferHandles(source);
		}
		/// <summary>
		/// Moves rather than shares: each field is nulled on the source right after copying, so
		/// only this instance keeps the handle slot, first link, error raiser, worker thread and
		/// stop signal. The thread and its signal are copied together before either is cleared on
		/// the source.
		/// </summary>
		private void TransferHandles(LicenseManager2 source)
		{
			this.handleSlot = source.handleSlot;
			source.handleSlot = null;
			this.firstLink = source.firstLink;
			source.firstLink = null;
			this.errorRaiser = source.errorRaiser;
			source.errorRaiser = null;
			this.stopSignal = source.stopSignal;
			this.workerThread = source.workerThread;
			source.stopSignal = null;
			source.workerThread = null;
		}
		/// <summary>
		/// Most fields are plain assignments. ChecksumBytes is cloned through TextUtil.CloneBytes,
		/// while HashBytes is assigned by reference. AssemblyIdentity is cloned only when it is
		/// non-null. ClearCache runs after every field has been replaced.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CopyFields(LicenseManager2 source)
		{
			this.Flags = source.Flags;
			this.Kind = source.Kind;
			this.Checker = source.Checker;
			this.Access = source.Access;
			this.ChecksumBytes = TextUtil.CloneBytes(source.ChecksumBytes);
			this.CreatedUtc = source.CreatedUtc;
			this.ExpiresOn = source.ExpiresOn;
			this.Hash = source.Hash;
			this.ExpectedHash = source.ExpectedHash;
			this.Priority = source.Priority;
			this.Comment = source.Comment;
			this.HashBytes = source.HashBytes;
			this.Checksum = source.Checksum;
			this.BuildNumber2 = source.BuildNumber2;
			this.Index = source.Index;
			this.DaysLeftRaw = source.DaysLeftRaw;
			this.BuildNumber = source.BuildNumber;
			this.PeriodDays = source.PeriodDays;
			this.MajorVersion = source.MajorVersion;
			this.Hostname = source.Hostname;
			this.CaptionText = source.CaptionText;
			this.CacheDuration = source.CacheDuration;
			this.AttemptCount = source.AttemptCount;
			this.expiresAt = source.expiresAt;
			this.ActivationCodeValue = source.ActivationCodeValue;
			AssemblyName identity;
			if (source.AssemblyIdentity == null)
			{
				identity = null;
			}
			else
			{
				identity = (source.AssemblyIdentity.Clone() as AssemblyName);
			}
			this.AssemblyIdentity = identity;
			this.ClearCache();
		}
		/// <summary>
		/// Switching the storage kind resets LastError and LoadStatus to constants, calls
		/// ResetState and empties Errors, so results from the previous kind do not carry over.
		/// </summary>
		public LicenseKind Kind2
		{
			get
			{
				return this.CurrentKind;
			}
			set
			{
				this.CurrentKind = value;
				this.LastError = (ErrorKey)BlobReader.ReadInt32(14200);
				this.LoadStatus = (ErrorSource)BlobReader.ReadInt32(14204);
				this.ResetState();
				this.Errors.Clear();
			}
		}
		/// <summary>
		/// The flag starts from a constant. Each storage branch is a separate if on CurrentKind
		/// rather than an else-if. An exception not caught inside a branch goes to the outer catch
		/// under one Errors key, and the flag is returned as it stood.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		public virtual bool TryLoad()
		{
			bool flag = BlobReader.ReadInt32(14208) != 0;
			try
			{
				if ((int)this.CurrentKind == BlobReader.ReadInt32(14212))
				{
					// A missing file makes File.OpenText throw, and the outer catch records it in
					// Errors.
					using (StreamReader streamReader = File.OpenText(this.FilePath))
					{
						this.Content = streamReader.ReadToEnd();
						flag = (BlobReader.ReadInt32(14216) != 0);
					}
				}
				if ((int)this.CurrentKind == BlobReader.ReadInt32(14220))
				{
					// Tries RegistryKeyPath first, then the path returned by GetParentKey. The
					// loop stops once a read sets the flag or when GetParentKey returns null. Each
					// failed attempt is stored in Errors, and a success overwrites that entry with
					// null.
					Microsoft.Win32.RegistryKey registryKey = null;
					string key = null;
					string keyPath = this.RegistryKeyPath;
					do
					{
						try
						{
							if (this.OpenRegistryKey(ref registryKey, ref key, keyPath, BlobReader.ReadInt32(14224) != 0))
							{
								using (registryKey)
								{
									object value = registryKey.GetValue(key);
									if (value == null)
									{
										// A missing value throws here so the inner catch records
										// it and the loop moves on to the next path.
										throw new Exception(StringTable.GetString(20644));
									}
									// Byte arrays are decoded as UTF-8, which matches what TrySave
									// writes, and strings are used as they are. Any other value
									// type leaves the flag unchanged, so the loop continues.
									if (value is byte[])
									{
										byte[] array = (byte[])value;
										this.Content = Encoding.UTF8.GetString(array, BlobReader.ReadInt32(14228), array.Length);
										flag = (BlobReader.ReadInt32(14232) != 0);
										this.Errors[(ErrorKey)BlobReader.ReadInt32(14236)] = null;
									}
									else if (value is string)
									{
										this.Content = (string)value;
										flag = (BlobReader.ReadInt32(14240) != 0);
										this.Errors[(ErrorKey)BlobReader.ReadInt32(14244)] = null;
									}
								}
							}
						}
						catch (Exception value2)
						{
							this.Errors[(ErrorKey)BlobReader.ReadInt32(14248)] = value2;
						}
						if (flag)
						{
							break;
						}
						keyPath = this.GetParentKey(keyPath);
					}
					while (keyPath != null);
				}
				if ((int)this.CurrentKind == BlobReader.ReadInt32(14252))
				{
					// An empty or null LabelValue is rejected before anything else.
					// FindCallingAssembly runs before LicenseAssembly is checked for null.
					if (this.LabelValue == null || this.LabelValue == "")
					{
						throw new Exception(StringTable.GetString(20739));
					}
					string text = this.LabelValue;
					this.FindCallingAssembly();
					if (this.LicenseAssembly == null)
					{
						throw new Exception(StringTable.GetString(20832));
					}
					// The label is searched for a separator character. When the index equals the
					// constant, the whole label is used as a manifest resource name and read as
					// ASCII.
					int num = text.IndexOf((char)BlobReader.ReadInt32(14256));
					if (num == BlobReader.ReadInt32(14260))
					{
						Stream manifestResourceStream = this.LicenseAssembly.GetManifestResourceStream(text);
						if (manifestResourceStream == null)
						{
							throw new Exception(StringTable.GetString(20957));
						}
						StreamReader streamReader2 = new StreamReader(manifestResourceStream, Encoding.ASCII);
						this.Content = streamReader2.ReadToEnd();
						streamReader2.Close();
						manifestResourceStream.Close();
						flag = (BlobReader.ReadInt32(14264) != 0);
					}
					else
					{
						// Otherwise the part before the separator, with a StringTable text
						// removed, becomes the ResourceManager base name, and the part after it is
						// the resource key. A non-string object leaves Content null through the as
						// cast, while the flag is still set.
						string text2 = text.Substring(BlobReader.ReadInt32(14268), num);
						text2 = text2.Replace(StringTable.GetString(21105), "");
						string name = text.Substring(num + BlobReader.ReadInt32(14272));
						ResourceManager resourceManager = new ResourceManager(text2, this.LicenseAssembly);
						object @object = resourceManager.GetObject(name);
						if (@object == null)
						{
							throw new Exception(StringTable.GetString(20957));
						}
						this.Content = (@object as string);
						resourceManager.ReleaseAllResources();
						flag = (BlobReader.ReadInt32(14276) != 0);
					}
				}
				if ((int)this.CurrentKind == BlobReader.ReadInt32(14280))
				{
					// Two characters built from constants are trimmed from both ends of the name.
					// The flag is set only when TextUtil.IsEmpty reports content. Any failure in
					// this branch is swallowed and leaves no Errors entry.
					string text3 = this.IsolatedFileName;
					char[] trimChars = new char[BlobReader.ReadInt32(14284)];
					trimChars[BlobReader.ReadInt32(14288)] = (char)BlobReader.ReadInt32(14292);
					trimChars[BlobReader.ReadInt32(14296)] = (char)BlobReader.ReadInt32(14300);
					text3 = text3.Trim(trimChars);
					try
					{
						using (IsolatedStorageFile store = IsolatedStorageFile.GetStore((IsolatedStorageScope)BlobReader.ReadInt32(14304), (Type)null, (Type)null))
						{
							using (IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(text3, (FileMode)BlobReader.ReadInt32(14308), store))
							{
								StreamReader streamReader3 = new StreamReader(isolatedStorageFileStream);
								this.Content = streamReader3.ReadToEnd();
								if (!TextUtil.IsEmpty(this.Content))
								{
									flag = (BlobReader.ReadInt32(14312) != 0);
								}
								streamReader3.Close();
							}
						}
					}
					catch
					{
					}
				}
				// A CurrentKind of zero records an InvalidOperationException, and the flag keeps
				// its starting value.
				if (this.CurrentKind == 0)
				{
					this.Errors[(ErrorKey)BlobReader.ReadInt32(14316)] = new InvalidOperationException(StringTable.GetString(21126));
				}
			}
			catch (Exception value3)
			{
				this.Errors[(ErrorKey)BlobReader.ReadInt32(14320)] = value3;
			}
			return flag;
		}
		/// <summary>
		/// When the path starts with a StringTable prefix, Replace substitutes every occurrence of
		/// that prefix, not just the leading one. Any other path yields null, which ends the
		/// registry loops.
		/// </summary>
		private string GetParentKey(string keyPath)
		{
			if (keyPath.StartsWith(StringTable.GetString(21191)))
			{
				return keyPath.Replace(StringTable.GetString(21191), StringTable.GetString(21212));
			}
			return null;
		}
		/// <summary>
		/// Mirrors TryLoad but writes LicenseKey rather than Content. File.CreateText replaces any
		/// existing file.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		public virtual bool TrySave()
		{
			bool flag = BlobReader.ReadInt32(14324) != 0;
			try
			{
				if ((int)this.CurrentKind == BlobReader.ReadInt32(14328))
				{
					using (StreamWriter streamWriter = File.CreateText(this.FilePath))
					{
						streamWriter.Write(this.LicenseKey);
						flag = (BlobReader.ReadInt32(14332) != 0);
					}
				}
				if ((int)this.CurrentKind == BlobReader.ReadInt32(14336))
				{
					Microsoft.Win32.RegistryKey registryKey = null;
					string key = null;
					string keyPath = this.RegistryKeyPath;
					do
					{
						try
						{
							if (this.OpenRegistryKey(ref registryKey, ref key, keyPath, BlobReader.ReadInt32(14340) != 0))
							{
								using (registryKey)
								{
									// The key is stored as UTF-8 bytes, which TryLoad's byte array
									// branch decodes.
									byte[] value = Encoding.UTF8.GetBytes(this.LicenseKey);
									registryKey.SetValue(key, value);
									flag = (BlobReader.ReadInt32(14344) != 0);
									this.Errors[(ErrorKey)BlobReader.ReadInt32(14348)] = null;
								}
							}
						}
						catch (Exception value2)
						{
							this.Errors[(ErrorKey)BlobReader.ReadInt32(14352)] = value2;
						}
						if (flag)
						{
							break;
						}
						keyPath = this.GetParentKey(keyPath);
					}
					while (keyPath != null);
				}
				// One storage kind is rejected with an InvalidOperationException, and the outer
				// catch records it in Errors.
				if ((int)this.CurrentKind == BlobReader.ReadInt32(14356))
				{
					throw new InvalidOperationException(StringTable.GetString(21267));
				}
				// Trims the name the same way TryLoad does. The writer is closed before the flag
				// is set, and failures here are swallowed without an Errors entry.
				if ((int)this.CurrentKind == BlobReader.ReadInt32(14360))
				{
					string text = this.IsolatedFileName;
					char[] trimChars = new char[BlobReader.ReadInt32(14364)];
					trimChars[BlobReader.ReadInt32(14368)] = (char)BlobReader.ReadInt32(14372);
					trimChars[BlobReader.ReadInt32(14376)] = (char)BlobReader.ReadInt32(14380);
					text = text.Trim(trimChars);
					try
					{
						using (IsolatedStorageFile store = IsolatedStorageFile.GetStore((IsolatedStorageScope)BlobReader.ReadInt32(14384), (Type)null, (Type)null))
						{
							using (IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(text, (FileMode)BlobReader.ReadInt32(14388), store))
							{
								StreamWriter streamWriter2 = new StreamWriter(isolatedStorageFileStream);
								streamWriter2.Write(this.LicenseKey);
								streamWriter2.Close();
								flag = (BlobReader.ReadInt32(14392) != 0);
							}
						}
					}
					catch
					{
					}
				}
				if (this.CurrentKind == 0)
				{
					this.Errors[(ErrorKey)BlobReader.ReadInt32(14396)] = new InvalidOperationException(StringTable.GetString(21126));
				}
			}
			catch (Exception value3)
			{
				this.Errors[(ErrorKey)BlobReader.ReadInt32(14400)] = value3;
			}
			return flag;
		}
	}
}
