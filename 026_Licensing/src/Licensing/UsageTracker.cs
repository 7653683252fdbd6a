/*
 * Keeps a usage record made of an install date, a last check date and three counters, read and
 * written through the storage's OnReadFallback and OnWriteFallback as a fixed binary layout. State
 * loads lazily through EnsureLoaded on the first property access, and every setter saves at once.
 * AdvanceDay adds allowance and daily uses and notes its grants in bonusGranted and extraGranted,
 * which ConsumeGrants later takes back. IsLocked caches a clock check in stateCode, and a locked
 * state replaces the counters with fixed defaults.
 */
using System;

namespace Licensing
{
	internal class UsageTracker
	{
		/// <summary>
		/// Not assigned in this class, so it holds default(DateTime), which is DateTime.MinValue;
		/// it serves as the empty value for lastCheckDate and for a locked installDate.
		/// </summary>
		private static DateTime baseDate;

		private DateTime installDate;
		private DateTime lastCheckDate;

		private int remainingUses;
		private int allowance;
		private int level;

		internal LicenseManager2 storage;

		private bool loaded;

		/// <summary>
		/// Set by AdvanceDay and cleared by ConsumeGrants; ToBytes does not write either flag, so
		/// both exist only in memory.
		/// </summary>
		internal bool bonusGranted;
		internal bool extraGranted;
		/// <summary>
		/// Cache for IsLocked, compared against a sentinel read from BlobReader to decide whether
		/// the clock check still has to run.
		/// </summary>
		internal int stateCode;

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		create a new tracker that keeps its state in the given storage
		//////////////////////////////////////////////////////////////////////////////////
		public UsageTracker( LicenseManager2 storage )
		{
			// Starting values that Load replaces when storage holds a record; the initial loaded
			// flag also comes from BlobReader and decides whether the first access loads at all.
			installDate = DateTime.Now;
			lastCheckDate = baseDate;

			remainingUses = BlobReader.ReadInt32(16277);
			allowance = BlobReader.ReadInt32(16281);
			level = BlobReader.ReadInt32(16285);
			loaded = BlobReader.ReadInt32(16289) != 0;
			bonusGranted = BlobReader.ReadInt32(16293) != 0;
			extraGranted = BlobReader.ReadInt32(16297) != 0;
			stateCode = BlobReader.ReadInt32(16301);

			this.storage = storage;		
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		load the stored state if it has not been loaded yet
		//////////////////////////////////////////////////////////////////////////////////
		private void EnsureLoaded()
		{
			// Load sets loaded itself before reading storage, so the nested EnsureLoaded reached
			// through IsLocked and ClockIsValid during Load sees that flag; if Load throws, the
			// update below is skipped.
			if ( !this.loaded )
			{	
				Load();

				loaded = BlobReader.ReadInt32(16093) != 0;
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		get the install date.
		//////////////////////////////////////////////////////////////////////////////////
		internal DateTime InstallDate
		{
			get
			{
				EnsureLoaded();
				return installDate;
			}
		}
		
		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		get the date of the last check.
		//////////////////////////////////////////////////////////////////////////////////
		internal DateTime LastCheckDate
		{
			get
			{
				EnsureLoaded();
				return lastCheckDate;
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		get or set the count of remaining uses.
		//////////////////////////////////////////////////////////////////////////////////
		internal int RemainingUses
		{
			get
			{
				EnsureLoaded();
				return remainingUses;
			}
			set
			{
				EnsureLoaded();
				remainingUses = value;
				bool saved = Save();
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		get or set the allowance.
		//////////////////////////////////////////////////////////////////////////////////
		internal int Allowance
		{
			get
			{
				EnsureLoaded();
				return allowance;
			}
			set
			{
				EnsureLoaded();
				allowance = value;
				bool saved = Save();
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		get or set the days passed since the install date.
		//////////////////////////////////////////////////////////////////////////////////
		internal int DaysSinceInstall
		{
			get
			{
				EnsureLoaded();
				TimeSpan span;
				int days;
				DateTime now = DateTime.Now;
				// Comparing only the Date parts counts calendar days, so an install yesterday at
				// 23:00 read today at 01:00 gives span.Days of 1.
				span = now.Date - InstallDate.Date;
				days = BlobReader.ReadInt32(16097);
				// A span outside the range bounded by two BlobReader values, such as a negative
				// span from a future install date, gives a fixed result instead of the day count.
				if ( span.Days < BlobReader.ReadInt32(16101) || span.Days > BlobReader.ReadInt32(16105) )
				{	
					days = BlobReader.ReadInt32(16109);
				}
				else
				{	
					days = span.Days + BlobReader.ReadInt32(16113);
				}
				return days;
			}
			set
			{
				EnsureLoaded();
				UsageTracker self = this;
				DateTime now = DateTime.Now;
				// Moves installDate back by value days from now and keeps the time of day: value 3
				// at 10:00 on the 10th gives 10:00 on the 7th, so the getter then returns 3 plus
				// its offset.
				self.installDate = now.AddDays( (double)( -value ) );
				bool saved = Save();
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		get or set the level.
		//////////////////////////////////////////////////////////////////////////////////
		internal int Level
		{
			get
			{
				EnsureLoaded();
				return level;
			}
			set
			{
				EnsureLoaded();
				level = value;
				bool saved = Save();
			}
		}
	
		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		reset the state and save it
		//////////////////////////////////////////////////////////////////////////////////
		public void Reset()
		{
			// The defaults come from their own BlobReader slots, separate from the constructor's;
			// the grant flags, stateCode and loaded are left unchanged.
			installDate = DateTime.Now;
			lastCheckDate = baseDate;

			remainingUses = BlobReader.ReadInt32(16117);
			allowance = BlobReader.ReadInt32(16121);
			level = BlobReader.ReadInt32(16125);
			bool saved = Save();
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		save the state to the storage
		//////////////////////////////////////////////////////////////////////////////////
		internal virtual bool Save()
		{	
			byte[] data;
			data = ToBytes();
			if ( data != null )
			{
				this.storage.OnWriteFallback( data );
			}
			// The result is a BlobReader value and does not reflect the outcome of the write.
			return BlobReader.ReadInt32(16129) != 0;
		}

		/// <summary>
		/// Changes the in-memory state only, and nothing here saves it.
		/// </summary>
		private void ApplyLockedDefaults()
		{
			allowance = BlobReader.ReadInt32(16133);
			remainingUses = BlobReader.ReadInt32(16137);
			level = BlobReader.ReadInt32(16141);
			installDate = baseDate;
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		load the state from the storage
		//////////////////////////////////////////////////////////////////////////////////
		internal virtual void Load()
		{	
			loaded = BlobReader.ReadInt32(16145) != 0;
			byte[] data = null;
			try
			{
				// If the read fails, memory is set to the locked defaults and the exception is
				// rethrown to the caller.
				data = storage.OnReadFallback();
			}
			catch
			{
				ApplyLockedDefaults();
				throw;
			}
			if ( data != null )
			{
				FromBytes( data );
			}
			else
			{
				// When storage has no record yet, the current in-memory values are written to
				// create one.
				bool saved = Save();
			}
			// IsLocked may run ClockIsValid against the dates just loaded; a locked result
			// replaces them in memory but does not save.
			if ( IsLocked )
			{
				ApplyLockedDefaults();
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		take back the grants given by AdvanceDay and save
		//////////////////////////////////////////////////////////////////////////////////
		internal void ConsumeGrants()
		{	
			// The amounts subtracted and the day offset come from their own BlobReader slots, and
			// lastCheckDate is recomputed from installDate instead of being restored.
			if ( bonusGranted )
			{	
				bonusGranted = BlobReader.ReadInt32(16149) != 0;
				remainingUses -= BlobReader.ReadInt32(16153);
				lastCheckDate = installDate.AddDays(BlobReader.ReadDouble(16157));
			}

			if ( extraGranted )
			{	
				extraGranted = BlobReader.ReadInt32(16165) != 0;
				allowance -= BlobReader.ReadInt32(16169);
			}

			bool saved = Save();
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		grant allowance and daily uses when not locked, then save
		//////////////////////////////////////////////////////////////////////////////////
		internal void AdvanceDay()
		{	
			if ( !IsLocked )
			{	
				DateTime now;
				now = DateTime.Now;
				// This top-up applies on every call while the allowance is below the threshold,
				// not just once a day.
				if ( allowance < BlobReader.ReadInt32(16173) )
				{	
					allowance += BlobReader.ReadInt32(16177);
					extraGranted = BlobReader.ReadInt32(16181) != 0;
				}
				// lastCheckDate moves to now whether or not uses were added, so another call on
				// the same date skips this block.
				if ( now.Date != lastCheckDate.Date )
				{	
					if ( remainingUses < BlobReader.ReadInt32(16185) )
					{	
						bonusGranted = BlobReader.ReadInt32(16189) != 0;
						remainingUses += BlobReader.ReadInt32(16193);
					}
					lastCheckDate = now;
				}
				bool saved = Save();
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		check whether the state is locked, evaluated once
		//////////////////////////////////////////////////////////////////////////////////
		internal bool IsLocked
		{	
			get 
			{	
				// ClockIsValid runs only while stateCode still equals the sentinel, and its stored
				// result is reused by later reads even if the dates change.
				if ( stateCode == BlobReader.ReadInt32(16197) )
				{	
					stateCode = ClockIsValid() ? BlobReader.ReadInt32(16205) : BlobReader.ReadInt32(16201);
				}
				return stateCode == BlobReader.ReadInt32(16209);
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		check that the stored dates do not lie in the future
		//////////////////////////////////////////////////////////////////////////////////
		internal bool ClockIsValid()
		{	
			EnsureLoaded();
			// Without ready storage, a fixed BlobReader flag is returned and the dates are not
			// compared.
			if ( !storage.IsStorageReady )
			{
				return BlobReader.ReadInt32(16213) != 0;
			}
			DateTime now = DateTime.Now;
			// A stored date later than now takes this branch, for example a lastCheckDate recorded
			// before the system clock was set back.
			if ( installDate > now || lastCheckDate > now )
			{	
				return BlobReader.ReadInt32(16217) != 0;
			}
			
			return BlobReader.ReadInt32(16221) != 0;
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		serialize the dates and counters to a byte array
		//////////////////////////////////////////////////////////////////////////////////
		private byte[] ToBytes()
		{
			// The layout is two Int64 file times of 8 bytes each followed by three Int32 counters
			// of 4 bytes each, with offsets advanced by BlobReader values; FromBytes reads them
			// back in the same order.
			byte[] result = new byte[BlobReader.ReadInt32(16225)];

			int offset = BlobReader.ReadInt32(16229);
			// BitConverter uses the machine's byte order, so the writer and the reader must share
			// it.
			byte[] bytes = BitConverter.GetBytes( installDate.ToFileTime() );
			bytes.CopyTo( result, offset );
			offset += BlobReader.ReadInt32(16233);

			bytes = BitConverter.GetBytes( lastCheckDate.ToFileTime() );
			bytes.CopyTo( result, offset );
			offset += BlobReader.ReadInt32(16237);

			bytes = BitConverter.GetBytes( remainingUses );
			bytes.CopyTo( result, offset );
			offset += BlobReader.ReadInt32(16241);

			bytes = BitConverter.GetBytes( allowance );
			bytes.CopyTo( result, offset );
			offset += BlobReader.ReadInt32(16245);

			bytes = BitConverter.GetBytes( level );
			bytes.CopyTo( result, offset );
			offset += BlobReader.ReadInt32(16249);

			return result;
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Summary:
		//		load the dates and counters from a byte array
		//////////////////////////////////////////////////////////////////////////////////
		private void FromBytes( byte[] data )
		{	
			// An array too short for an offset makes BitConverter throw, which leaves the fields
			// after that point unchanged.
			int offset = BlobReader.ReadInt32(16253);
			long fileTime = BitConverter.ToInt64( data, offset );
			installDate = DateTime.FromFileTime( fileTime );
			offset += BlobReader.ReadInt32(16257);
			fileTime = BitConverter.ToInt64( data, offset );
			lastCheckDate = DateTime.FromFileTime( fileTime );
			offset += BlobReader.ReadInt32(16261);
			remainingUses = BitConverter.ToInt32( data, offset );
			offset += BlobReader.ReadInt32(16265);
			allowance = BitConverter.ToInt32( data, offset );
			offset += BlobReader.ReadInt32(16269);
			level = BitConverter.ToInt32( data, offset );
			offset += BlobReader.ReadInt32(16273);
		}
	}	
}
