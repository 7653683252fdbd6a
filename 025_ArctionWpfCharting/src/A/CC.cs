// Written from its callers (the 3D and polar views): how a mouse event is handed to an item (AEC).
namespace A
{
    internal enum CC
    {
        /// <summary>The item was found under the mouse by the view's picking.</summary>
        A,
        /// <summary>The item tests the mouse itself.</summary>
        F = 5
    }
}
