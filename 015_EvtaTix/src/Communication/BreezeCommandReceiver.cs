/*
 * Handles WM_COPYDATA window messages from the host: the COPYDATASTRUCT is read from lParam, its
 * dwData picks a MessageType, and its lpData is marshalled into the payload struct that type uses.
 * The fields read are copied into a CommonEventArgs, which is published as a CommandReceivedEvent
 * through the EventAggregator. Other window messages, dwData values that are not MessageType
 * members, and members without a case below are passed to the base window procedure instead.
 */
using System;
using System.Runtime.InteropServices;
using EvtaTix.Ascent.Common;
using EvtaTix.Ascent.Common.Logging;
using EvtaTix.Ascent.Utility;
using EvtaTix.Events;

namespace EvtaTix.Communication
{
    /// <summary>
    /// Receives WM_COPYDATA commands from the host application and publishes them as events.
    /// </summary>
    internal sealed class BreezeCommandReceiver : CustomWindow
    {
        /// <summary>
        /// Win32 message number of WM_COPYDATA; the same constant is given to the base constructor
        /// and compared against in CustomWndProc.
        /// </summary>
        private const uint WmCopyData = 0x004A;

        private readonly ILogger _logger = LogManager.GetLogger(typeof(BreezeCommandReceiver));

        public BreezeCommandReceiver() : base("EvtaTix", new[] { WmCopyData }) { }
		
        protected override IntPtr CustomWndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg != WmCopyData)
            {
                return base.CustomWndProc(hWnd, msg, wParam, lParam);
            }

            var copyData = (NativeMethods.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.COPYDATASTRUCT));

            ushort messageIndex;

            try
            {
                // IntPtr.ToInt32 throws OverflowException when a 64-bit dwData does not fit in 32
                // bits; such a message is answered with zero, not passed to the base procedure,
                // and publishes nothing.
                messageIndex = (ushort)copyData.dwData.ToInt32();
            }
            catch (OverflowException)
            {
                return IntPtr.Zero;
            }

            // Numbers outside MessageType, e.g. an unknown command index, are not treated as
            // commands.
            if (!Enum.IsDefined(typeof(MessageType), messageIndex))
            {
                return base.CustomWndProc(hWnd, msg, wParam, lParam);
            }

            var message = (MessageType)messageIndex;

            var args = new CommonEventArgs
            {
                MessageType = message
            };

            switch (message)
            {
                case MessageType.CreateEcg:
                    // CreateEcg carries a PatientDataStruct; its GUID text goes through
                    // Guid.Parse, which throws FormatException on text that is not a GUID, and
                    // nothing in this method catches it.
                    var cepd = (PatientDataStruct)Marshal.PtrToStructure(copyData.lpData, typeof(PatientDataStruct));
                    args.PatientGuid = Guid.Parse(cepd.PatientGuid);
                    args.DatabaseLocation = cepd.DatabaseLocation;
                    break;

                case MessageType.Exit:
                case MessageType.StartEcg:
                case MessageType.StopEcg:
                case MessageType.SaveEcg:
                case MessageType.StartReview:
                case MessageType.IsRunning:
                case MessageType.IsEcgValid:
                case MessageType.ExerciseStart:
                case MessageType.RecoveryStart:
                case MessageType.TestEnd:
                    // All of these commands share one DataStruct layout, so only FlagOrValue and
                    // DatabaseLocation are filled and PatientGuid stays null.
                    var data = (DataStruct)Marshal.PtrToStructure(copyData.lpData, typeof(DataStruct));
                    args.FlagOrValue = data.FlagOrValue;
                    args.DatabaseLocation = data.DatabaseLocation;
                    break;

                default:
                    // MessageType members without a case here go to the base window procedure
                    // unprocessed.
                    return base.CustomWndProc(hWnd, msg, wParam, lParam);
            }

            _logger.Debug($"RX Command: {message} {args.FlagOrValue} {args.DatabaseLocation}");

            // Publish to EventAggregator instead of sending to window manager.
            EventAggregator.GetEvent<CommandReceivedEvent>().Publish(args);
            
            // Zero is returned after publishing.
            return IntPtr.Zero;
        }
    }
}
