using System;

namespace Arction.Licensing
{
    /// <summary>
    /// Written for this build from its callers (the type is not in the source): licence data the licence side
    /// sends to a component; Data1 is the licence error code.
    /// </summary>
    public class CustomDataEventArgs : EventArgs
    {
        public int Data1;
    }
}
