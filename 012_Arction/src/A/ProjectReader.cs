/*
 * Reads two values from the XML reader into m_iReadValue and A, hands the reader to O, then closes
 * it.
 */
using System.Xml;


namespace A
{
	internal class ProjectReader : Q
	{
		internal int m_iReadValue = -1;

		public ProjectReader() : base()
		{
		}
		internal void Read( XmlReader xmlReader )
		{
			m_iReadValue = L( xmlReader, DK.B(39944) );
			A = L( xmlReader, DK.B(39955) );

			O( xmlReader );
			xmlReader.Close();
		}
	}
}
