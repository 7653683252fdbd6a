namespace A
{
	internal class RE : FB
	{
		public RE()
		{
		}

		/// <summary>
		/// Assigns the four ED values into the keyed store B, so after this the getters return
		/// exactly the objects passed in.
		/// </summary>
		public RE(ED mb, ED nb, ED kb, ED lb)
		{
			this.MB = mb;
			NB = nb;
			this.KB = kb;
			this.LB = lb;
		}

		public override string M
		{
			get
			{
				return DK.B(37162);
			}
		}

		/// <summary>
		/// Each property reads and writes one slot of B under a fixed key; text read from XML is
		/// parsed, and a getter cast fails if the slot holds some other type.
		/// </summary>
		public ED KB
		{
			get
			{
				return ReadEdAttribute(DK.B(14143));
			}
			set
			{
                B[DK.B(14143)] = value;
			}
		}

		public ED LB
		{
			get
			{
				return ReadEdAttribute(DK.B(14154));
			}
			set
			{
                B[DK.B(14154)] = value;
			}
		}

		public ED MB
		{
			get
			{
				return ReadEdAttribute(DK.B(14167));
			}
			set
			{
                B[DK.B(14167)] = value;
			}
		}

		public ED NB
		{
			get
			{
				return ReadEdAttribute(DK.B(14170));
			}
			set
			{
                B[DK.B(14170)] = value;
			}
		}

		public string RB
		{
			get
			{
				return (string)B[DK.B(37175)];
			}
			set
			{
                B[DK.B(37175)] = value;
			}
		}

		public string SB
		{
			get
			{
				return (string)B[DK.B(37194)];
			}
			set
			{
                B[DK.B(37194)] = value;
			}
		}

		public string TB
		{
			get
			{
				return (string)B[DK.B(37217)];
			}
			set
			{
                B[DK.B(37217)] = value;
			}
		}
	}
}
