/*
 * Holds one received command: its type plus whichever optional values its payload supplied, the
 * rest null.
 */
using System;

namespace EvtaTix.Communication
{
    public class CommonEventArgs : EventArgs
    {
        public MessageType MessageType { get; set; }
        public int? FlagOrValue { get; set; }
        public int? DatabaseLocation { get; set; }
        public Guid? PatientGuid { get; set; }
    }
}
