// Written for this build from its callers: the views' pending-update flags (ViewXY.DS, ViewSmith.DS): the main
// control clears them after a map is loaded (A) and runs the view's update step when F is set.
using System;

namespace A
{
    [Flags]
    internal enum QB
    {
        /// <summary>Nothing pending.</summary>
        A = 0,
        /// <summary>The view's update step (UFC) is to run at the next frame.</summary>
        F = 1,
    }
}
