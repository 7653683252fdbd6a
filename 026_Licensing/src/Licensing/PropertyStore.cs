using System;
using System.Collections;

namespace Licensing
{
	/// <summary>
	/// Key/value settings kept as a Hashtable and written to storage as one record of alternating
	/// key and value strings.
	/// </summary>
	internal class PropertyStore
	{
		internal LicenseManager2 storage;
		internal System.Collections.Hashtable entries = new System.Collections.Hashtable();

		private bool loaded = BlobReader.ReadInt32(16385) != 0;

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		create a new store that keeps its values in the given storage
		//////////////////////////////////////////////////////////////////////////////////
		public PropertyStore( LicenseManager2 storage )
		{
			this.storage = storage;		
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		load the stored values if they have not been loaded yet
		//////////////////////////////////////////////////////////////////////////////////
		private void EnsureLoaded()
		{	
			if ( !loaded )
			{	
				Load();
				loaded = BlobReader.ReadInt32(16317) != 0;
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		save the current values
		//////////////////////////////////////////////////////////////////////////////////
		public void Reset()
		{	
			bool saved = Save();
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		save the values to the storage
		//////////////////////////////////////////////////////////////////////////////////
		internal virtual bool Save()
		{	
			byte[] data;
			data = ToBytes();
			// An empty array is written when serializing yields nothing, so storage always
			// receives a value.
			if ( data == null )
			{
				data = new byte[BlobReader.ReadInt32(16321)];
			}

			if ( data != null )
			{
				this.storage.OnWriteValue( data );			
			}

			return BlobReader.ReadInt32(16325) != 0;
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		load the values from the storage
		//////////////////////////////////////////////////////////////////////////////////
		internal virtual void Load()
		{	
			loaded = BlobReader.ReadInt32(16329) != 0;
			byte[] data = storage.OnReadValue();
			if ( data != null )
			{	
				// Data at or below the minimum length leaves the current entries untouched instead
				// of clearing them.
				if ( data.Length > BlobReader.ReadInt32(16333) )
				{
					FromBytes( data );
				}
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		save the current values
		//////////////////////////////////////////////////////////////////////////////////
		internal void Flush()
		{	
			bool saved = Save();
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		make sure the values are loaded
		//////////////////////////////////////////////////////////////////////////////////
		internal void Touch()
		{	
			EnsureLoaded();
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		save the current values
		//////////////////////////////////////////////////////////////////////////////////
		internal void Persist()
		{	
			bool saved = Save();
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		serialize all key/value pairs
		//////////////////////////////////////////////////////////////////////////////////
		private byte[] ToBytes()
		{	
			RecordWriter writer = new RecordWriter();
			// Keys are cast to string, so a non-string key added to entries makes Save throw.
			foreach ( string key in entries.Keys )
			{	
				writer.WriteString( key.ToString() );
				// The value may be null, so it is written as null instead of calling ToString on it
				object value = entries[key];				
				writer.WriteString( value == null ? null : value.ToString() );
			}
			return writer.ToBytes();
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		load the key/value pairs from a byte array
		//////////////////////////////////////////////////////////////////////////////////
		private void FromBytes( byte[] data )
		{	
			// Loading replaces all entries. Any values set before the first load are lost.
			entries.Clear();
			if ( data != null )
			{	
				// Decodes the whole array from the start offset given, so that offset must leave
				// the length in range.
				string text = System.Text.Encoding.UTF8.GetString( data, BlobReader.ReadInt32(16337), data.Length );
				ArrayList fields = SplitFields( text );
				for ( int index = BlobReader.ReadInt32(16341); index < fields.Count; index = index + BlobReader.ReadInt32(16349) )
				{	
					// Fields are read as key/value pairs. An odd field count makes the last key
					// read past the end of the list and throw.
					entries[fields[index]] = fields[index + BlobReader.ReadInt32(16345)];
				}
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		split the given string into a list of fields (pairs of key and value)
		//////////////////////////////////////////////////////////////////////////////////
		internal static ArrayList SplitFields( string text )
		{	
			ArrayList fields = new ArrayList();
			if ( text == null || text.Length == 0 )
			{
				return fields;
			}

			int pos = BlobReader.ReadInt32(16353);
			int start = pos;
			// Walks the text one separator at a time. A separator preceded by the escape character
			// is skipped, and the field keeps going past it.
			while ( pos < text.Length )
			{
				int sep = text.IndexOf( (char)BlobReader.ReadInt32(16357), pos );
				if ( sep == BlobReader.ReadInt32(16361) )
				{	
					// If we didn't find it get the rest of the string..
					string rest = text.Substring( pos, text.Length - pos );
					// replace escaped
					rest = TextUtil.DecodeLiteralToken( rest );
					int index = fields.Add( rest );
					break;
				}

				if ( sep > BlobReader.ReadInt32(16365) )
				{	
					if ( text[sep - BlobReader.ReadInt32(16369)] == BlobReader.ReadInt32(16373) )
					{	
						pos = sep + BlobReader.ReadInt32(16377);
						continue;
					}
				}

				// An empty field between two separators becomes null, which keeps null values
				// apart from empty strings.
				if ( sep == start )
				{	
					// Add null
					int index = fields.Add( (string)null );
				}
				else
				{	
					string field = text.Substring( start, sep - start );
					// replace escaped
					field = TextUtil.DecodeLiteralToken( field );
					// Two reserved tokens are swapped here, mapping one to an empty string and the
					// other back to the first token, so empty strings can be written without being
					// confused with null.
					if ( field == StringTable.GetString(6632) )
					{	
						field = string.Empty;
					}
					else if ( field == StringTable.GetString(23980) )
					{	
						field = StringTable.GetString(6632);
					}
					int index = fields.Add( field );
				}
				pos = sep + BlobReader.ReadInt32(16381);
				start = pos;
			}
			return fields;
		}
	}
}
