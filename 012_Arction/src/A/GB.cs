namespace A
{
	internal class GB : FB
	{
        public GB()
		{}

		public override string M
		{
			get
			{
				return DK.B(14028);
			}
		}

        public KD EB
        {
            get
            {
                // This is a direct cast. A value that was read from XML as a string will throw
                // here.
                return (KD) B[ DK.B(14041) ]  ;
            }
            set
            {
                B[ DK.B(14041) ] = value;
            }
        }

        public string FB
        {
            get
            {
                return (string) B[ DK.B(14056)]  ;
            }
            set
            {
                B[ DK.B(14056) ] = value;
            }
        }
    }
}
