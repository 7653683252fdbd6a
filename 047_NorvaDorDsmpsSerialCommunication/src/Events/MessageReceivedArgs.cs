/*
 * Carries a received serial message to event handlers; the constructor sets it once, without a
 * null check.
 */
using System;

namespace NorvaDor.Dsmps.SerialCommunication.Contract.Events
{
	public class MessageReceivedArgs : EventArgs
	{
		public ISerialMessage Message { get; private set; }

		public MessageReceivedArgs(ISerialMessage message)
		{
			this.Message = message;
		}
	}
}
