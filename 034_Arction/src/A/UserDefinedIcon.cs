namespace A
{
	/// <summary>
	/// User-defined icon item.
	/// </summary>
	internal class UserDefinedIcon:LI
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public UserDefinedIcon(){}

		/// <summary>
		/// Gets caption text.
		/// </summary>
		public override string CaptionText
		{
			get
			{
				return FN.C( 68813 );
			}
		}

		/// <summary>
		/// Style of the <see cref="UserDefinedIcon"/>.
		/// </summary>
		public JK ImageStyle
		{
			get 
			{ 
				// This reads the same key LinearShape uses for LineStyle; only the property name
				// differs.
				return (JK)Dictionary[FN.C( 68590 )]; 
			}
			set
			{
				Dictionary[FN.C( 68590 )] = (JK)value;
			}
		}

		/// <summary>
		/// Text that is used for hit testing hint. 
		/// </summary>
		public System.String HitTestHint
		{
			get
			{
				// The hint is stored under the same key used by LinearShape and IconImage.
				return (System.String)Dictionary[FN.C( 68605 )];
			}
			set
			{
				Dictionary[FN.C( 68605 )] = value;
			}
		}
	}
}
