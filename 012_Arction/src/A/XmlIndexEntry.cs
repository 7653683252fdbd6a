namespace A
{
	/// <summary>
	/// Reads index values from an XML reader.
	/// </summary>
	internal class XmlIndexEntry : Q
	{
		#region Constructor
		public XmlIndexEntry() : base()
		{}   
		#endregion

		#region Deserialize...
		/// <summary>
		/// -1 marks a value not read; every value is overwritten by ReadFromXml.
		/// </summary>
		internal int Value1=-1;
        internal int Value2=-1;
        internal int Value3=-1;
        internal int Value4=-1;

		/// <summary>
		/// Reads the values and closes the reader.
		/// </summary>
		internal void ReadFromXml(System.Xml.XmlReader reader)
		{
            A = L(reader, DK.B(39955)); 
                            Value1 = L(reader, DK.B(51727)); 
                            Value2 = L(reader, DK.B(51758)); 
                            Value3 = L(reader, DK.B(51771)); 
                            Value4 = L(reader, DK.B(51784)); 
                            O(reader); reader.Close();		}
		#endregion
	}
}
