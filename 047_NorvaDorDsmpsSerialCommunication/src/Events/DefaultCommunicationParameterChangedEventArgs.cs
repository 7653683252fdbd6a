/*
 * Event data naming a changed default communication parameter, with its old and new values as
 * strings. The constructor sets the three public fields, which stay writable afterwards.
 */
using System;

namespace NorvaDor.Dsmps.SerialCommunication.Contract.Events
{
    public class DefaultCommunicationParameterChangedEventArgs : EventArgs
    {
        public string ParameterName;
        public string OldParameterValue;
        public string NewParameterValue;
        public DefaultCommunicationParameterChangedEventArgs(string parameterName, string oldParameterValue, string newParameterValue)
        {
            ParameterName = parameterName;
            OldParameterValue = oldParameterValue;
            NewParameterValue = newParameterValue;
        }
    }
}
