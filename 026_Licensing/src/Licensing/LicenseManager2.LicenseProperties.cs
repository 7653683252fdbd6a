/*
 * Holds the license's stored properties and the machine-bound activation check. Each getter calls
 * EnsureLoaded before returning its backing field. Each setter throws unless IsInitialized, then
 * stores the value and sets or clears a presence bit in Flags, using masks read from BlobReader;
 * most Has* properties then test those bits. TryActivate builds a machine ID (from Generating
 * handlers or the machine name) and checks it against a separator-split chain in ValidateChain,
 * where Processing handlers can accept entries. Dispose runs a fixed teardown sequence in
 * ReleaseResources and records failures in Errors.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
namespace Licensing
{
	internal partial class LicenseManager2
	{
		public void Dispose()
		{
			// The disposing argument is read from BlobReader, not passed as a literal. Afterwards
			// the runtime is told to skip finalizing this object.
			ReleaseResources( BlobReader.ReadInt32( 11416 ) != 0 );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Teardown runs only when disposing is true and LastError differs from a value read from
		/// BlobReader. The steps run in order: close the stream, release both sources, stop
		/// polling, release events, then refresh status.
		/// </summary>
		protected internal virtual void ReleaseResources( bool disposing = false )
		{
			try
			{
				if( disposing )
				{
					if( (int)LastError != BlobReader.ReadInt32( 11420 ) )
					{
						CloseStream( BlobReader.ReadInt32( 11424 ) != 0 );
						ReleaseSignalSource();
						ReleaseThresholdSource();
						StopPolling();
						ReleaseEvents( BlobReader.ReadInt32( 11428 ) != 0 );
						RefreshStatus();
					}
				}
			}
			catch( Exception ex )
			{
				// A teardown exception is stored in Errors instead of being rethrown, so later
				// steps in that sequence are skipped silently.
				Errors[(ErrorKey)BlobReader.ReadInt32( 11432 )] = ex;
			}
		}

		internal byte[] Token
		{
			get
			{
				// The result of EnsureLoaded is discarded; it is called only for its loading
				// effect, as in every getter here.
				bool bThrow = EnsureLoaded();
				return ChecksumBytes;
			}
			set
			{
				if( !IsInitialized )
				{
					throw new InvalidOperationException( StringTable.GetString( 17803 ) );
				}
				// A null value passes this length check. An oversized value throws before
				// ChecksumBytes changes.
				if( value != null && value.Length > BlobReader.ReadInt32( 11436 ) )
				{
					throw new Exception( StringTable.GetString( 18411 ) );
				}
				// The presence bit follows the trimmed array, not the array passed in.
				ChecksumBytes = TextUtil.TrimTrailingZeros( value );
				if( !TextUtil.IsEmpty( (Array)ChecksumBytes ) )
				{
					Flags = (ActivationFlags)( (uint)Flags | (uint)BlobReader.ReadInt32( 11440 ) );
				}
				else
				{
					Flags = (ActivationFlags)( (uint)Flags & (uint)BlobReader.ReadInt32( 11444 ) );
				}
			}
		}

		public bool HasToken
		{
			get
			{
				bool bThrow = EnsureLoaded();
				// Unlike the other Has* properties, this checks the array length directly instead
				// of a Flags bit. A null array returns a fixed value read from BlobReader.
				if( ChecksumBytes != null )
				{
					return ChecksumBytes.Length > BlobReader.ReadInt32( 11448 );
				}
				return BlobReader.ReadInt32( 11452 ) != 0;
			}
		}

		public BitFlags Status
		{
			get
			{
				bool bThrow = EnsureLoaded();
				return Access;
			}
			set
			{
				if( !IsInitialized )
				{
					throw new InvalidOperationException( StringTable.GetString( 17803 ) );
				}
				Access = value;
				if( Access != 0 )
				{
					Flags = (ActivationFlags)( (uint)Flags | (uint)BlobReader.ReadInt32( 11456 ) );
				}
				else
				{
					Flags = (ActivationFlags)( (uint)Flags & (uint)BlobReader.ReadInt32( 11460 ) );
				}
			}
		}

		public bool IsActive2
		{
			get
			{
				bool bThrow = EnsureLoaded();
				// Access is compared to one BlobReader value, and the 0/1 result is compared to a
				// second value, so both values set the sense of the test.
				return ( (int)Access == BlobReader.ReadInt32( 11464 ) ? 1 : 0 ) == BlobReader.ReadInt32( 11468 );
			}
		}

		public DateTime Created
		{
			get
			{
				bool bThrow = EnsureLoaded();
				return CreatedUtc;
			}
		}

		public long CreatedFileTime
		{
			get
			{
				bool bThrow = EnsureLoaded();
				// DateTime.MinValue means the creation time is unset, and a BlobReader value is
				// returned in its place.
				if( !( CreatedUtc == DateTime.MinValue ) )
				{
					return CreatedUtc.ToFileTime();
				}
				return BlobReader.ReadInt32( 11472 );
			}
			set
			{
				if( !IsInitialized )
				{
					throw new InvalidOperationException( StringTable.GetString( 17803 ) );
				}
				// FromFileTime yields local time, and the getter's ToFileTime converts back to a
				// UTC file time, so a value round-trips through this pair.
				CreatedUtc = DateTime.FromFileTime( value );
			}
		}

		public DateTime Expires
		{
			get
			{
				bool bThrow = EnsureLoaded();
				return ExpiresOn;
			}
			set
			{
				if( !IsInitialized )
				{
					throw new InvalidOperationException( StringTable.GetString( 17803 ) );
				}
				ExpiresOn = value;
				// Only DateTime.MaxValue counts as no expiry and clears the bit. Every earlier
				// date sets it.
				if( ExpiresOn < DateTime.MaxValue )
				{
					Flags = (ActivationFlags)( (uint)Flags | (uint)BlobReader.ReadInt32( 11476 ) );
				}
				else
				{
					Flags = (ActivationFlags)( (uint)Flags & (uint)BlobReader.ReadInt32( 11480 ) );
				}
			}
		}

		public TimeSpan Duration
		{
			get
			{
				bool bThrow = EnsureLoaded();
				return CacheDuration;
			}
			set
			{
				if( !IsInitialized )
				{
					throw new InvalidOperationException( StringTable.GetString( 17803 ) );
				}
				CacheDuration = value;
				// The set mask comes from offset 11492 and the clear mask from 11488, which is the
				// reverse of the ascending order the other setters use.
				if( CacheDuration.Ticks != BlobReader.ReadInt32( 11484 ) )
				{
					Flags = (ActivationFlags)( (uint)Flags | (uint)BlobReader.ReadInt32( 11492 ) );
				}
				else
				{
					Flags = (ActivationFlags)( (uint)Flags & (uint)BlobReader.ReadInt32( 11488 ) );
				}
			}
		}

		public bool IsOffline
		{
			get
			{
				bool bThrow = EnsureLoaded();
				return ( ( (int)Flags & BlobReader.ReadInt32( 11496 ) ) == BlobReader.ReadInt32( 11500 ) ? 1 : 0 ) == BlobReader.ReadInt32( 11504 );
			}
		}

		public DateTime TrustedTime
		{
			get
			{
				bool bThrow = EnsureLoaded();
				// The trusted time is Counter.LastCheckDate only while the tested Flags bits are
				// set; otherwise it is DateTime.MinValue.
				if( ( (int)Flags & BlobReader.ReadInt32( 11508 ) ) != BlobReader.ReadInt32( 11512 ) )
				{
					return Counter.LastCheckDate;
				}
				return DateTime.MinValue;
			}
		}

		public bool HasTrustedTime
		{
			get
			{
				bool bThrow = EnsureLoaded();
				return ( ( (int)Flags & BlobReader.ReadInt32( 11516 ) ) == BlobReader.ReadInt32( 11520 ) ? 1 : 0 ) == BlobReader.ReadInt32( 11524 );
			}
		}

		public string Description
		{
			get
			{
				bool bThrow = EnsureLoaded();
				return Comment;
			}
			set
			{
				if( !IsInitialized )
				{
					throw new InvalidOperationException( StringTable.GetString( 17803 ) );
				}
				// This check throws ArgumentException before storing, so a rejected value leaves
				// Comment unchanged.
				if( value != null && value.Length > BlobReader.ReadInt32( 11528 ) )
				{
					throw new ArgumentException( StringTable.GetString( 18516 ) );
				}
				Comment = value;
				if( Comment != null && Comment.Length > BlobReader.ReadInt32( 11532 ) )
				{
					Flags = (ActivationFlags)( (uint)Flags | (uint)BlobReader.ReadInt32( 11536 ) );
				}
				else
				{
					Flags = (ActivationFlags)( (uint)Flags & (uint)BlobReader.ReadInt32( 11540 ) );
				}
			}
		}

		public bool HasDescription
		{
			get
			{
				bool bThrow = EnsureLoaded();
				return ( ( (int)Flags & BlobReader.ReadInt32( 11544 ) ) == BlobReader.ReadInt32( 11548 ) ? 1 : 0 ) == BlobReader.ReadInt32( 11552 );
			}
		}

		public byte[] PayloadBytes
		{
			get
			{
				bool bThrow = EnsureLoaded();
				return Hash;
			}
			set
			{
				if( !IsInitialized )
				{
					throw new InvalidOperationException( StringTable.GetString( 17803 ) );
				}
				// Null and zero-length arrays are both stored as null, with the payload bit
				// cleared.
				if( value == null || value.Length == 0 )
				{
					Hash = null;
					Flags = (ActivationFlags)( (uint)Flags & (uint)BlobReader.ReadInt32( 11556 ) );
				}
				else
				{
					Hash = value;
					Flags = (ActivationFlags)( (uint)Flags | (uint)BlobReader.ReadInt32( 11560 ) );
				}
			}
		}

		public string PayloadBase64
		{
			get
			{
				bool bThrow = EnsureLoaded();
				if( HasPayload )
				{
					return Convert.ToBase64String( Hash );
				}
				return string.Empty;
			}
			set
			{
				if( !IsInitialized )
				{
					throw new InvalidOperationException( StringTable.GetString( 17803 ) );
				}
				// Null or empty text is ignored and leaves the existing payload in place, unlike
				// the PayloadBytes setter. Invalid Base64 throws a FormatException before
				// PayloadBytes changes.
				if( value == null || value.Length == 0 )
				{
					return;
				}
				byte[] array = Convert.FromBase64String( value );
				PayloadBytes = array;
			}
		}

		public bool HasPayload
		{
			get
			{
				bool bThrow = EnsureLoaded();
				return ( ( (int)Flags & BlobReader.ReadInt32( 11564 ) ) == BlobReader.ReadInt32( 11568 ) ? 1 : 0 ) == BlobReader.ReadInt32( 11572 );
			}
		}

		/// <summary>
		/// The Synchronized add and remove accessors lock on this instance while the handler chain
		/// is updated.
		/// </summary>
		public event KeyStore Processing
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				keyStore = (KeyStore)Delegate.Combine( keyStore, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				keyStore = (KeyStore)Delegate.Remove( keyStore, value );
			}
		}

		public virtual bool TryActivate()
		{
			try
			{
				string machineId = GenerateMachineIdText();
				// A value from ExtractValue takes precedence; PayloadBase64 is used only when that
				// value is empty.
				string text = ExtractValue( StringTable.GetString( 18611 ), StringTable.GetString( 3093 ) );
				if( !TextUtil.IsEmpty( text ) )
				{
					ValidateChain( text, machineId );
				}
				else
				{
					ValidateChain( PayloadBase64, machineId );
				}
			}
			catch( Exception ex )
			{
				// Any failure from ID generation or validation is recorded in Errors, and a
				// BlobReader-derived result is returned instead of the exception propagating.
				Errors[(ErrorKey)BlobReader.ReadInt32( 11576 )] = ex;
				return BlobReader.ReadInt32( 11580 ) != 0;
			}
			return BlobReader.ReadInt32( 11584 ) != 0;
		}

		internal void ValidateChain( string chain, string machineId )
		{
			// An empty chain returns without throwing, so TryActivate treats it as a success.
			if( TextUtil.IsEmpty( chain ) )
			{
				return;
			}
			// machineId is expected to be the Base64 text from GenerateMachineIdText; an empty
			// string decodes to an empty array.
			byte[] bytes = Convert.FromBase64String( machineId );
			string text = chain;
			char[] separator = new char[BlobReader.ReadInt32( 11588 )];
			separator[BlobReader.ReadInt32( 11592 )] = (char)BlobReader.ReadInt32( 11596 );
			string[] array = text.Split( separator );
			for( int i = BlobReader.ReadInt32( 11600 ); i < array.Length; i += BlobReader.ReadInt32( 11604 ) )
			{
				string text2 = array[i];
				// With handlers attached, each entry must be valid Base64, or FormatException
				// escapes. An entry the handlers verify with EncryptedFlag set is accepted. One
				// verified without EncryptedFlag is skipped, including the plain comparison below.
				if( keyStore != null )
				{
					byte[] payload = Convert.FromBase64String( text2 );
					DataReceivedEventArgs args = new DataReceivedEventArgs( bytes, payload );
					keyStore( this, args );
					if( args.VerifiedFlag )
					{
						if( !args.EncryptedFlag )
						{
							continue;
						}
						return;
					}
				}
				// An entry that no handler verified can still match by exact text equality with
				// the Base64 machine ID.
				if( text2 == machineId )
				{
					return;
				}
			}
			// Reached only when no entry was accepted.
			throw new Exception( StringTable.GetString( 18646 ) );
		}

		public bool EncryptMachineId
		{
			get
			{
				// EncryptMachineId is backed by hasTrial and IncludeCounter by isOffline;
				// GenerateMachineId reads these fields directly.
				return hasTrial;
			}
			set
			{
				hasTrial = value;
			}
		}

		public bool IncludeCounter
		{
			get
			{
				return isOffline;
			}
			set
			{
				isOffline = value;
			}
		}

		public event LicenseClient Generating
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				client = (LicenseClient)Delegate.Combine( client, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				client = (LicenseClient)Delegate.Remove( client, value );
			}
		}

		public virtual byte[] GenerateMachineId()
		{
			LicenseDataEventArgs args;
			if( client != null )
			{
				args = new LicenseDataEventArgs();
				client( this, args );
				// A handler supplies the ID by setting enabledFlag; otherwise the default
				// derivation below runs.
				if( args.enabledFlag )
				{
					return args.dataBytes;
				}
			}
			string text = string.Empty;
			try
			{
				// A failure reading the machine name leaves the text empty rather than aborting.
				text = Environment.MachineName;
			}
			catch
			{
			}
			// For example, machine name PC1 with seedTicks 42 and IncludeCounter set gives the
			// UTF-8 bytes of "PC142".
			byte[] array = Encoding.UTF8.GetBytes( text + ( isOffline ? seedTicks.ToString() : "" ) );
			if( hasTrial )
			{
				array = CryptoUtil.HashBytes( array, (uint)BlobReader.ReadInt32( 11608 ) );
			}
			return array;
		}

		[MethodImpl( MethodImplOptions.PreserveSig )]
		public string GenerateMachineIdText()
		{
			string text = string.Empty;
			byte[] array = GenerateMachineId();
			if( TextUtil.IsEmpty( (Array)array ) )
			{
				// An empty ID yields an empty string rather than Base64 text.
				return text;
			}
			text = Convert.ToBase64String( array );
			return text;
		}

		internal virtual bool AllowRenewal()
		{
			// These return fixed BlobReader values; they are virtual so subclasses can supply
			// their own policy.
			return BlobReader.ReadInt32( 11612 ) != 0;
		}

		internal virtual bool AllowReissue()
		{
			return BlobReader.ReadInt32( 11616 ) != 0;
		}
	}
}
