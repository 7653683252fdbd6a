/*
 * Event data carrying a byte list to send; the constructor stores the given list reference as
 * Content.
 */
using System;
using System.Collections.Generic;

namespace NorvaDor.Dsmps.SerialCommunication.Contract.Events
{
    public class ContentSendingArgs : EventArgs
    {
        public List<byte> Content { get; private set; }

        public ContentSendingArgs(List<byte> content)
        {
            Content = content;
        }
    }
}
