/*
 * Collects a snapshot of the local machine and process, keeps a list of timed entries and a table
 * of extra attributes, and moves all of it to and from XML. The constructor fills in the OS
 * version, the user name (possibly replaced by a hash), the processor count, the screen size and
 * the runtime and entry assembly versions. RecordEntry appends entries or closes the newest open
 * one with the same key. SaveTo and Load write and read XML through a ByteInvertingStream. The
 * Verify methods post the bytes as base64, with the account's ClientId, through
 * Account.PostRequest and compare the length the server reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using System.Linq;

using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;

using System.Globalization;

using System.Xml;

using System.IO;

namespace Licensing
{
	/// <summary>
	/// Holds one profile; the Verify methods need Account to be set first.
	/// </summary>
	internal class SystemProfile
	{
		/// <summary>
		/// Holds CacheEntry objects in the order they were added; RecordEntry scans it from the end
		/// and SaveTo writes it in list order.
		/// </summary>
		internal ArrayList entries;
		/// <summary>
		/// Keys are written through "as string" and values through ToString, so Load gives every
		/// value back as a string.
		/// </summary>
		internal Hashtable attributes;

		/// <summary>
		/// Only Load sets this, to a new Guid, so it changes on every load and is never saved; a
		/// constructed profile keeps null.
		/// </summary>
		internal string identifier;

		private int processorCount;

		/// <summary>
		/// Static expiry value that marks an entry as still open; the closing branch of RecordEntry
		/// only matches entries whose expires equals it exactly.
		/// </summary>
		internal static System.DateTime openEnd = System.DateTime.MaxValue;

		/// <summary>
		/// Set through the Account property, which also keeps accountName in step; VerifyHash reads
		/// ClientId and PostRequest from it.
		/// </summary>
		internal LicenseManager2 account;

		private string userName = string.Empty;

		/// <summary>
		/// OS version.
		/// </summary>
		private string osVersion = string.Empty;

		/// <summary>
		/// Creation date.
		/// </summary>
		private DateTime created = DateTime.MinValue;

		/// <summary>
		/// Last modification date.
		/// </summary>
		private DateTime modified = DateTime.MinValue;

		/// <summary>
		/// Load sets this straight from the XML without setting account, so the two can disagree on
		/// a loaded profile.
		/// </summary>
		internal string accountName = string.Empty;

		/// <summary>
		/// Primary screen size.
		/// </summary>
		private string screenSize = string.Empty;

		private string assemblyName = string.Empty;

		/// <summary>
		/// Entry assembly version.
		/// </summary>
		private float assemblyVersion = BlobReader.ReadSingle(19821);

		/// <summary>
		/// .NET version.
		/// </summary>
		private float runtimeVersion = BlobReader.ReadSingle(19825);

		#region Init
		// Constructors

		public SystemProfile()
		{
			// Every instance, including the one Load creates, first captures live machine values;
			// Load then overwrites the saved ones.
			ResetState();
		}

		public ArrayList Entries { get { return entries; } }

		public string Identifier { get { return identifier; } }

		/// <summary>
		/// Gets and sets the user name.
		/// </summary>
		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		public string OsVersion
		{
			get { return osVersion; }
			set { osVersion = value; }
		}

		/// <summary>
		/// Gets and sets creation date.
		/// </summary>
		public DateTime Created
		{
			get { return created; }
			set { created = value; }
		}

		/// <summary>
		/// Gets and sets last modification date.
		/// </summary>
		public DateTime Modified
		{
			get { return modified; }
			set { modified = value; }
		}

		public int ProcessorCount
		{
			get { return processorCount; }

			set { processorCount = value; }
		}

		/// <summary>
		/// Gets and sets primary screen size.
		/// </summary>
		public string ScreenSize
		{
			get { return screenSize; }

			set { screenSize = value; }
		}

		/// <summary>
		/// Gets and sets the name of the entry assembly.
		/// </summary>
		public string AssemblyName
		{
			get { return assemblyName; }

			set { assemblyName = value; }
		}

		/// <summary>
		/// Gets and sets entry assembly version.
		/// </summary>
		public float AssemblyVersion
		{
			get { return assemblyVersion; }

			set { assemblyVersion = value; }
		}

		/// <summary>
		/// Gets and sets .NET Framework version.
		/// </summary>
		public float RuntimeVersion
		{
			get { return runtimeVersion; }

			set { runtimeVersion = value; }
		}

		/// <summary>
		/// Initializes local variables.
		/// </summary>
		private void ResetState()
		{
			entries = new ArrayList();

			attributes = new Hashtable();
			osVersion = Environment.OSVersion.ToString();
			userName = Environment.UserName;

			// The raw user name is replaced by the base64 of its hash only when the hash is
			// non-null and longer than the length from BlobReader; otherwise the plain
			// Environment.UserName stays.
			byte[] res = CryptoUtil.HashString(userName, (uint)BlobReader.ReadInt32(19685));

			if (res != null)
			{
				if (res.Length > BlobReader.ReadInt32(19689))
				{
					userName = Convert.ToBase64String(res);
				}
			}

			// Any failure here is swallowed; processorCount is assigned before the screen is read,
			// so it can be set while screenSize stays empty, for example when Screen.PrimaryScreen
			// is null.
			try
			{
				processorCount = (int)SystemInfo.GetProcessorCount();

				Rectangle scrn = Screen.PrimaryScreen.Bounds;
				// Written as width, a separator string, then height.
				screenSize = scrn.Width.ToString() + StringTable.GetString(29459) + scrn.Height.ToString();
			}
			catch { }

			runtimeVersion = MergeVersions(Environment.Version);

			// GetEntryAssembly returns null when there is no managed entry assembly; the resulting
			// exception is caught, leaving assemblyName empty and assemblyVersion at its field
			// initializer.
			try
			{
				Assembly ae = Assembly.GetEntryAssembly();
				System.Reflection.AssemblyName an = ae.GetName();

				assemblyName = an.Name;
				assemblyVersion = MergeVersions(an.Version);
			}
			catch { }
		}

		#endregion // Constructors

		#region Private functions

		/// <summary>
		/// Folds a Version into one float: Major plus Minor divided by one of two divisors, chosen
		/// by whether Minor is at most a threshold; Build and Revision are dropped. For 4.0 the
		/// minor part adds 0 whenever the divisor is nonzero.
		/// </summary>
		private float MergeVersions(Version v)
		{
			float fRes = v.Major;
			if (v.Minor <= BlobReader.ReadInt32(19693))
			{
				fRes += v.Minor / BlobReader.ReadSingle(19697);
			}
			else
			{
				fRes += v.Minor / BlobReader.ReadSingle(19701);
			}

			return fRes;
		}
		#endregion


		#region Define Item
		/// <summary>
		/// Exposes the live Hashtable, so changes made through it appear in the next SaveTo.
		/// </summary>
		public IDictionary Attributes
		{
			get { return attributes; }
		}

		/// <summary>
		/// Profile content is saved in XML format here
		/// </summary>
		/// <param name="stream"></param>
		/// <returns></returns>
		public bool SaveTo(System.IO.Stream stream)
		{
			// Any exception is swallowed and the method falls to the second return value; the
			// stream may already hold partial output.
			try
			{
				// add missing required fields
				AddMissingRequiredInfo();

				ByteInvertingStream TmpStream = new ByteInvertingStream(stream);

				// The flag passed to UTF8Encoding decides whether a byte order mark is written.
				XmlWriter LicXmlWriter = new XmlTextWriter(TmpStream, new UTF8Encoding(BlobReader.ReadInt32(19705) != 0));

				// header
				LicXmlWriter.WriteStartElement(StringTable.GetString(29466));
				// Root attributes; dates are written as tick counts and numbers in the invariant
				// culture, so Load reads them the same way under any locale.
				LicXmlWriter.WriteAttributeString(StringTable.GetString(29489), userName);
				LicXmlWriter.WriteAttributeString(StringTable.GetString(29502), accountName);
				LicXmlWriter.WriteAttributeString(StringTable.GetString(29541), osVersion);
				LicXmlWriter.WriteAttributeString(StringTable.GetString(29546), created.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
				LicXmlWriter.WriteAttributeString(StringTable.GetString(29565), modified.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
				LicXmlWriter.WriteAttributeString(StringTable.GetString(29580), processorCount.ToString(CultureInfo.InvariantCulture.NumberFormat));
				LicXmlWriter.WriteAttributeString(StringTable.GetString(29605), screenSize);
				LicXmlWriter.WriteAttributeString(StringTable.GetString(26972), assemblyName);
				LicXmlWriter.WriteAttributeString(StringTable.GetString(29638), assemblyVersion.ToString(CultureInfo.InvariantCulture.NumberFormat));
				LicXmlWriter.WriteAttributeString(StringTable.GetString(29659), runtimeVersion.ToString(CultureInfo.InvariantCulture.NumberFormat));

				// custom attributes
				foreach (DictionaryEntry Elem in attributes)
				{
					// Each custom attribute becomes a child element with name and value; a null
					// value is written as a fixed string, so Load returns that string, not null.
					LicXmlWriter.WriteStartElement(StringTable.GetString(29680));

					LicXmlWriter.WriteAttributeString(StringTable.GetString(29689), Elem.Key as string);

					LicXmlWriter.WriteAttributeString(StringTable.GetString(29698), (Elem.Value != null) ? Elem.Value.ToString() : StringTable.GetString(29709));

					LicXmlWriter.WriteEndElement();
				}

				// entries
				foreach (CacheEntry lic in entries)
				{
					// Entry elements reuse the name attribute of attribute elements, and the
					// root's created and modified attribute names for their own created and expiry
					// ticks.
					LicXmlWriter.WriteStartElement(StringTable.GetString(29722));
					LicXmlWriter.WriteAttributeString(StringTable.GetString(29689), lic.key);

					LicXmlWriter.WriteAttributeString(StringTable.GetString(29546), lic.Created.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
					LicXmlWriter.WriteAttributeString(StringTable.GetString(29565), lic.expires.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));

					// Unlike custom attributes, a null property value leaves out the value
					// attribute, so Load reads it back as null.
					if (lic.HasProperties)
					{
						foreach (DictionaryEntry obj in lic.Properties)
						{
							string s = (obj.Value != null) ? obj.Value.ToString() : null;

							LicXmlWriter.WriteStartElement(StringTable.GetString(29680));

							LicXmlWriter.WriteAttributeString(StringTable.GetString(29689), obj.Key.ToString());

							if (s != null)
							{
								LicXmlWriter.WriteAttributeString(StringTable.GetString(29698), s);
							}

							LicXmlWriter.WriteEndElement();
						}
					}

					LicXmlWriter.WriteEndElement();
				}

				LicXmlWriter.WriteEndElement();
				LicXmlWriter.Flush();
				LicXmlWriter.Close();

				return BlobReader.ReadInt32(19709) != 0;
			}
			catch { }

			return BlobReader.ReadInt32(19713) != 0;
		}

		/// <summary>
		/// Returns null on any failure, including a stream with no root element; the root is taken
		/// as the first child of the parsed node.
		/// </summary>
		internal static SystemProfile Load(System.IO.Stream stream)
		{
			try
			{
				SystemProfile profile = new SystemProfile();

				// read 
				ByteInvertingStream TmpStream = new ByteInvertingStream(stream);
				XmlTextReader XMLReader = new XmlTextReader(TmpStream);
				// With no resolver, external resources that the XML refers to are not fetched.
				XMLReader.XmlResolver = null;
				ConfigNode ds = ConfigNode.FromXml(XMLReader);
				ConfigNode temp = ds.FirstChild;

				// assign read values
				profile.identifier = Guid.NewGuid().ToString(StringTable.GetString(29737));
				// Missing attributes fall back to defaults; note that modified defaults to
				// DateTime.MaxValue here, not MinValue.
				profile.userName = temp.GetAttribute(StringTable.GetString(29489), string.Empty);
				profile.accountName = temp.GetAttribute(StringTable.GetString(29502), string.Empty);
				profile.osVersion = temp.GetAttribute(StringTable.GetString(29541), string.Empty);
				profile.created = temp.GetAttribute(StringTable.GetString(29546), DateTime.MinValue);
				profile.modified = temp.GetAttribute(StringTable.GetString(29565), DateTime.MaxValue);
				profile.processorCount = temp.GetAttribute(StringTable.GetString(29580), BlobReader.ReadInt32(19717));
				profile.screenSize = temp.GetAttribute(StringTable.GetString(29605), string.Empty);
				profile.assemblyName = temp.GetAttribute(StringTable.GetString(26972), string.Empty);
				profile.assemblyVersion = temp.GetAttribute(StringTable.GetString(29638), BlobReader.ReadSingle(19721));
				profile.runtimeVersion = temp.GetAttribute(StringTable.GetString(29659), BlobReader.ReadSingle(19725));

				// Child elements are told apart by name; elements with any other name are ignored.
				foreach (ConfigNode tempDs in temp.ChildNodes)
				{
					if (tempDs.Name == StringTable.GetString(29722))
					{
						string name = tempDs.GetAttribute(StringTable.GetString(29689), string.Empty);

						// Missing dates default to the current UTC time, so such an entry loads as
						// closed and RecordEntry can never match it as open.
						DateTime createdNode = tempDs.GetAttribute(StringTable.GetString(29546), DateTime.UtcNow);
						DateTime expirationNode = tempDs.GetAttribute(StringTable.GetString(29565), DateTime.UtcNow);

						CacheEntry ps = new CacheEntry(name, createdNode, expirationNode);
						// payload gets a new Guid on every load and is not saved by SaveTo.
						ps.payload = Guid.NewGuid().ToString(StringTable.GetString(29737));

						if (tempDs.HasChildren)
						{
							foreach (ConfigNode tempDs2 in tempDs.ChildNodes)
							{
								// Property elements without a name are skipped; a missing value is
								// stored as null.
								string	fieldName=tempDs2.GetAttribute(StringTable.GetString(29689),null);
								if(fieldName!=null)
								{
									string fieldValue=tempDs2.GetAttribute(StringTable.GetString(29698),null);
									ps.Properties[fieldName]=fieldValue;
								}
							}
						}

						profile.entries.Add(ps);
					}
					else
					{
						// extra attributes
						if(tempDs.Name == StringTable.GetString(29680))
						{
							// A missing name becomes an empty-string key; a later element with the
							// same name overwrites an earlier one.
							string name = tempDs.GetAttribute(StringTable.GetString(29689), string.Empty);
							string value = tempDs.GetAttribute(StringTable.GetString(29698), string.Empty);

							if (name != null)
							{
								profile.attributes[name] = value;
							}
						}
					}
				}

				return profile;
			}
			catch { }

			return null;
		}

		/// <summary>
		/// created is set only the first time; modified moves to now on every call, from both
		/// SaveTo and RecordEntry.
		/// </summary>
		private void AddMissingRequiredInfo()
		{
			// creation date				
			if (created == DateTime.MinValue)
			created = DateTime.UtcNow;

			// modification date
			modified = DateTime.UtcNow;
		}
		#endregion

		/// <summary>
		/// Each of these three wrappers passes RecordEntry a mode read from BlobReader; which
		/// branch runs depends on that value.
		/// </summary>
		public CacheEntry AddInstant(string str)
		{
			return RecordEntry(str, (EntryMode)BlobReader.ReadInt32(19729));
		}

		public CacheEntry StartEntry(string str)
		{
			return RecordEntry(str, (EntryMode)BlobReader.ReadInt32(19733));
		}

		public CacheEntry EndEntry(string str)
		{
			return RecordEntry(str, (EntryMode)BlobReader.ReadInt32(19737));
		}

		/// <summary>
		/// Adds or closes an entry
		/// </summary>
		/// <param name="key"></param>
		/// <param name="mode"></param>
		/// <returns></returns>
		internal CacheEntry RecordEntry(string key, EntryMode mode)
		{
			// Mode 0 appends an entry whose creation and expiry are both now. The mode matching
			// the BlobReader value appends an open entry. Any other mode closes the newest open
			// entry with this key and returns null if there is none.
			CacheEntry entry = null;

			AddMissingRequiredInfo();

			DateTime dtNow = DateTime.UtcNow;

			if (mode == 0)
			{
				entry = new CacheEntry(key, dtNow, dtNow);
				entries.Add(entry);
			}
			else if ((int)mode == BlobReader.ReadInt32(19741))
			{
				// an entry that is still open
				entry = new CacheEntry(key, dtNow, openEnd);
				entries.Add(entry);
			}
			else
			{
				// starts from the end and searches for an open entry with the key
				for (int i = entries.Count - BlobReader.ReadInt32(19745); i >= BlobReader.ReadInt32(19753); i -= BlobReader.ReadInt32(19749))
				{
					CacheEntry li = entries[i] as CacheEntry;

					// Only entries still carrying the openEnd sentinel are candidates, so an entry
					// that is already closed is never reopened or closed twice.
					if (li.expires == openEnd)
					{
						if (li.key == key)
						{
							// close the entry
							li.expires = dtNow;

							entry = li;
							break;
						}
					}
				}
			}

			return entry;
		}

		public LicenseManager2 Account
		{
			get
			{
				return account;
			}
			set
			{
				// accountName follows the account's Identifier, or becomes empty when the account
				// is cleared.
				account = value;

				if (account != null)
				{
					accountName = account.Identifier.ToString();
				}
				else
				{
					accountName = string.Empty;
				}
			}
		}

		/// <summary>
		/// Verifies a saved profile file
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public bool VerifyFile(string filePath)
		{
			// The file is opened read-only and closed after checking; a missing file throws from
			// File.OpenRead instead of returning false.
			using (System.IO.FileStream fs = System.IO.File.OpenRead(filePath))
			{
				return VerifyStream(fs);
			}

		}

		public bool VerifyStream(System.IO.Stream byteStream)
		{
			// The stream must support Length and be at its start; one Read call that returns fewer
			// bytes than Length sends control to the fallback return.
			byte[] bytes = new byte[byteStream.Length];

			if (byteStream.Read(bytes, BlobReader.ReadInt32(19757), bytes.Length) == bytes.Length)
			{
				return VerifyHash(bytes);
			}

			return BlobReader.ReadInt32(19761) != 0;
		}

		/// <summary>
		/// count and size are reset first and left that way if the folder is missing. The search
		/// pattern is a fixed prefix plus the filter. size grows by a constant step for each file
		/// examined, not by the file's length. count grows, and the file is deleted, only for files
		/// VerifyFile accepts. An exception from VerifyFile stops the loop with the totals so far.
		/// </summary>
		public void DeleteFiles(string intermediateFolder, string searchFilter, ref int count, ref int size)
		{
			count = BlobReader.ReadInt32(19765);
			size = BlobReader.ReadInt32(19769);

			if (!System.IO.Directory.Exists(intermediateFolder))
			{
				return;
			}

			// find all the files that satisfy the search filter
			string[] filePaths = System.IO.Directory.GetFiles(intermediateFolder, StringTable.GetString(19026) + searchFilter);

			for (int i = BlobReader.ReadInt32(19773); i < filePaths.Length; i += BlobReader.ReadInt32(19785))
			{
				string filePath = filePaths[i];

				size = size + BlobReader.ReadInt32(19777);

				if (VerifyFile(filePath))
				{
					count = count + BlobReader.ReadInt32(19781);

					System.IO.File.Delete(filePath);
				}
			}
		}

		/// <summary>
		/// Throws InvalidOperationException when no account is set or its Notes is empty, then
		/// serializes to memory, which also updates modified, and checks those bytes.
		/// </summary>
		public bool VerifySelf()
		{
			if (account == null)
			{
				throw new InvalidOperationException(StringTable.GetString(29740));
			}

			if (TextUtil.IsEmpty(account.Notes))
			{
				throw new InvalidOperationException(StringTable.GetString(29811));
			}

			MemoryStream ms = new MemoryStream();

			if (SaveTo(ms))
			{
				byte[] bytes = ms.ToArray();
				return VerifyHash(bytes);
			}

			return BlobReader.ReadInt32(19789) != 0;
		}

		public bool VerifyBytes(byte[] bytes)
		{
			return VerifyHash(bytes);
		}

		/// <summary>
		/// Verifies the profile bytes.
		/// </summary>
		/// <param name="bytes">The bytes.</param>
		/// <returns></returns>
		internal bool VerifyHash(byte[] bytes)
		{
			// Needs account to be non-null; only VerifySelf checks this, so the other Verify paths
			// fail here with a NullReferenceException. The encoded bytes and the ClientId are sent
			// as two name/value pairs whose array sizes and slots come from BlobReader.
			string encodedBytes = Convert.ToBase64String(bytes);

			string[] names = new string[BlobReader.ReadInt32(19793)];
			names[BlobReader.ReadInt32(19797)] = StringTable.GetString(29910);
			names[BlobReader.ReadInt32(19801)] = StringTable.GetString(19887);

			string[] values = new string[BlobReader.ReadInt32(19805)];
			values[BlobReader.ReadInt32(19809)] = encodedBytes;
			values[BlobReader.ReadInt32(19813)] = account.ClientId;

			string result = account.PostRequest(
				StringTable.GetString(29929),
				names,
				values
			);

			// The response must be an integer equal to the byte count; a non-numeric reply throws
			// FormatException and a different number throws with both lengths.
			int length = int.Parse(result);
			if (length != bytes.Length)
			{
				throw new System.Exception(string.Format(StringTable.GetString(29960),

					bytes.Length,
					length
				));
			}

			return BlobReader.ReadInt32(19817) != 0;
		}
	}
}
