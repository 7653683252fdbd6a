/*
 * Holds four NodeComponent parts of a property node, keeping each in the Values store under its
 * own encoded key instead of in fields, so every property reads and writes through that shared
 * store.
 */
namespace Internal
{
	internal class FourValueNode : PropertyNode
	{
		public FourValueNode()
		{
		}

		/// <summary>
		/// Each assignment goes through the property setter, so the four parts land in Values under
		/// their keys just as later sets would.
		/// </summary>
		public FourValueNode(NodeComponent first, NodeComponent second, NodeComponent third, NodeComponent fourth)
		{
			First = first;
			Second = second;
			Third = third;
			Fourth = fourth;
		}

		public override string TypeName
		{
			get
			{
				return EncodedStrings.Get(68804);
			}
		}

		public NodeComponent Third
		{
			get
			{
				return (NodeComponent)Values[EncodedStrings.Get(68132)];
			}
			set
			{
				Values[EncodedStrings.Get(68132)] = value;
			}
		}

		public NodeComponent Fourth
		{
			get
			{
				return (NodeComponent)Values[EncodedStrings.Get(68143)];
			}
			set
			{
				Values[EncodedStrings.Get(68143)] = value;
			}
		}

		public NodeComponent First
		{
			get
			{
				return (NodeComponent)Values[EncodedStrings.Get(65100)];
			}
			set
			{
				Values[EncodedStrings.Get(65100)] = value;
			}
		}

		public NodeComponent Second
		{
			get
			{
				return (NodeComponent)Values[EncodedStrings.Get(68156)];
			}
			set
			{
				Values[EncodedStrings.Get(68156)] = value;
			}
		}
	}
}
