namespace A
{
	/// <summary>
	/// Each property is stored in the base keyed table B under a key returned by DK.B, so getters
	/// return whatever was last stored under that key.
	/// </summary>
	internal class AG : FB
	{
		/// <summary>
		/// Create new instance.
		/// </summary>
		public AG()
			: base()
		{
		}

		/// <summary>
		/// Create new and fill with specified data.
		/// </summary>
		public AG( ED file, ED folder )
		{
			KB = file;
			LB = folder;
		}

		/// <summary>
		/// Create new and fill with specified data.
		/// </summary>
		public AG( ED file, ED folder, KD exception )
		{
			KB = file;
			LB = folder;
			EB = exception;
		}

		/// <summary>
		/// Create new and fill with specified data.
		/// </summary>
		public AG( ED dest, ED source, ED file, ED folder, KD exception )
		{
			// The fullest constructor sets MB and NB first and then the same three values as the
			// shorter overloads.
			MB = dest;
			NB = source;
			KB = file;
			LB = folder;
			EB = exception;
		}

		public override string M
		{
			get
			{
				return DK.B( 13821 );
			}
		}

		public ED KB
		{
			get
			{
				// Text read from XML is parsed; the cast throws if a value of another type was stored.
				return ReadEdAttribute( DK.B( 14143 ) );
			}
			set
			{
				B[DK.B( 14143 )] = value;
			}
		}

		public ED LB
		{
			get
			{
				return ReadEdAttribute( DK.B( 14154 ) );
			}
			set
			{
				B[DK.B( 14154 )] = value;
			}
		}

		public ED MB
		{
			get
			{
				return ReadEdAttribute( DK.B( 14167 ) );
			}
			set
			{
				B[DK.B( 14167 )] = value;
			}
		}

		public ED NB
		{
			get
			{
				return ReadEdAttribute( DK.B( 14170 ) );
			}
			set
			{
				B[DK.B( 14170 )] = value;
			}
		}

		public string YB
		{
			get
			{
				return ( string ) B[DK.B( 32868 )];
			}
			set
			{
				B[DK.B( 32868 )] = value;
			}
		}

		public KD EB
		{
			get
			{
				object value = B[DK.B( 14041 )];

				// A value read from XML is still the attribute's text; it is parsed once and
				// cached back in its typed form.
				if ( value is string )
				{
					value = System.Enum.Parse( typeof( KD ), ( string ) value );
					B[DK.B( 14041 )] = value;
				}

				return ( KD ) value;
			}
			set
			{
				B[DK.B( 14041 )] = value;
			}
		}

		public string FB
		{
			get
			{
				return ( string ) B[DK.B( 14056 )];
			}
			set
			{
				B[DK.B( 14056 )] = value;
			}
		}
	}

	internal class BG : HB
	{
		/// <summary>
		/// Create new instance.
		/// </summary>
		public BG()
			: base()
		{
		}

		/// <summary>
		/// Create new and fill with specified data.
		/// </summary>
		public BG( JD data )
		{
			// QB is also kept in the keyed table B, so it can be read back through B under the
			// same key.
			QB = data;
		}

		public override string M
		{
			get
			{
				return DK.B( 50943 );
			}
		}

		public JD QB
		{
			get
			{
				return ( JD ) B[DK.B( 29386 )];
			}
			set
			{
				B[DK.B( 29386 )] = value;
			}
		}
	}
}
