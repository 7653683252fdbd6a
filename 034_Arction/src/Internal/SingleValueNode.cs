/*
 * Wraps one NodeItem as a property node, storing it in Values under one encoded key that the Value
 * getter and setter share.
 */
namespace Internal
{
	internal class SingleValueNode : PropertyNode
	{
		public SingleValueNode()
		{
		}

		public SingleValueNode(NodeItem value)
		{
			Value = value;
		}

		public override string TypeName
		{
			get
			{
				return EncodedStrings.Get(68787);
			}
		}

		public NodeItem Value
		{
			get
			{
				return (NodeItem)Values[EncodedStrings.Get(68774)];
			}
			set
			{
				Values[EncodedStrings.Get(68774)] = value;
			}
		}
	}
}
