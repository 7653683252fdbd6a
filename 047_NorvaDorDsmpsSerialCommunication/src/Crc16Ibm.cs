/*
 * Computes a 16-bit CRC over a byte list, least significant bit first from a start value of zero,
 * and returns it split into high and low bytes.
 */
using System.Collections.Generic;

namespace NorvaDor.Dsmps.SerialCommunication.Contract
{
    public class Crc16Ibm
    {
        public byte Crc16IbmHi { get; set; }
        public byte Crc16IbmLo { get; set; }
        public static Crc16Ibm CalculateCrc(List<byte> buffer)
        {
            var wCrc = (uint)0x0000;
            var wPolynom = (uint)0xA001; /* reflected polynomial 0x8005 */

            for (var iCounter = 0; iCounter < buffer.Count; ++iCounter)
            {
                wCrc = wCrc ^ buffer[iCounter];
                for (var i = 0; i < 8; ++i)
                {
                    var carry = wCrc & 0x0001;
                    wCrc = wCrc >> 1;
                    if (carry == 1)
                        wCrc = wCrc ^ wPolynom;
                }
            }

            // Dividing by 0x100 splits the value, so 0x1234 gives Hi 0x12 and Lo 0x34; an empty
            // list gives zero for both.
            return new Crc16Ibm { Crc16IbmHi = (byte)(wCrc / 0x100), Crc16IbmLo = (byte)(wCrc % 0x100) };
        }
    }
}
