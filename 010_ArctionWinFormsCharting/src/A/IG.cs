using System;

namespace A
{
    /// <summary>
    /// The error XmlNodeObject throws when a node that already has a parent is added to another (written for this
    /// build from that caller): the message and the node's text.
    /// </summary>
    internal class IG : InvalidOperationException
    {
        internal readonly string Node;

        internal IG(string message, string node) : base(message)
        {
            Node = node;
        }
    }
}
