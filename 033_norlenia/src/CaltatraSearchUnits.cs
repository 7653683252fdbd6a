/*
 * Collects the IDs of pumps heard on one HandleCAN bus. Between Start and Stop it sees every
 * received frame, and for each ID broadcast (0xFF in bits 8–15) it reads the 5-byte ASCII ID. Each
 * new non-blank ID is added to Units and reported once through NewUnitFound, together with the bus
 * it was heard on.
 */
using Peak.Can.Basic;
using System.Collections.Generic;

namespace norlenia
{
    public class CaltatraSearchUnits
    {
        public delegate void NewUnitFoundEvent(HandleCAN handleCAN, string unitID);
        public event NewUnitFoundEvent NewUnitFound;

        public HandleCAN HandleCAN { get; private set; }

        private bool isStarted = false;

        /// <summary>
        /// Not cleared by Stop or Start, so an ID already listed is not reported again.
        /// </summary>
        public List<string> Units { get; private set; } = new List<string>();
        private object lockObject = new object();

        public CaltatraSearchUnits(HandleCAN handleCAN)
        {
            HandleCAN = handleCAN;
        }

        public void Start()
        {
            if (!isStarted)
            {
                isStarted = true;
                HandleCAN.MessageReceived += HandleCAN_MessageReceived;
            }
        }

        public void Stop()
        {
            if (isStarted)
            {
                isStarted = false;
                HandleCAN.MessageReceived -= HandleCAN_MessageReceived;
            }
        }

        /// <summary>
        /// Runs on HandleCAN's receive loop, so NewUnitFound handlers run there too.
        /// </summary>
        private void HandleCAN_MessageReceived(PcanMessage message)
        {
            var priority = (byte)((message.ID & 0xFF000000) >> 24);
            var dest = (byte)((message.ID & 0x00FF0000) >> 16);
            var src = (byte)((message.ID & 0x0000FF00) >> 8);
            var pdu = (byte)((message.ID & 0x000000FF) >> 0);

            if (src == 0xFF)
            {
                //ID
                var pumpIdArray = new byte[5];
                System.Buffer.BlockCopy((byte[])message.Data, 0, pumpIdArray, 0, 5);
                var pumpId = System.Text.Encoding.ASCII.GetString(pumpIdArray).Trim();
                if (!string.IsNullOrWhiteSpace(pumpId))
                {
                    if (!Units.Contains(pumpId))
                    {
                        Units.Add(pumpId);
                        NewUnitFound?.Invoke(HandleCAN, pumpId);
                    }
                }
            }
        }
    }
}
