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
                object iTemp1 = B[ DK.B(14041) ] ;

                // A value read from XML is still the attribute's text; it is parsed once and
                // cached back in its typed form.
                if (iTemp1 is string)
                {
                    iTemp1 = System.Enum.Parse( typeof( KD ), (string) iTemp1 );
                    B[ DK.B(14041) ] = iTemp1;
                }

                return (KD) iTemp1  ;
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
