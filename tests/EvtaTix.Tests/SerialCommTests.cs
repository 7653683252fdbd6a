using System.Collections.Generic;
using System.Text;
using System.Threading;
using EvtaTix.Ascent.Device.Comm.Serial;
using EvtaTix.Ascent.Device.Enums;
using Xunit;

namespace EvtaTix.Tests
{
    /// <summary>
    /// The serial framework's reads, over the program's in-memory serial line.
    /// </summary>
    public class SerialCommTests
    {
        [Fact]
        public void ReadToFindsTerminatorAfterRepeatedFirstByte()
        {
            using (var device = new MemorySerialComm())
            using (var program = new MemorySerialComm(device))
            {
                device.Open();
                program.Open();
                byte[] sent = Encoding.ASCII.GetBytes("OK\r\r\nNEXT");
                device.WriteData(sent, sent.Length);

                Assert.Equal(VWFAErrorId.NoError, program.ReadDataTo(new byte[] { 0x0D, 0x0A }, 2, 500, CancellationToken.None, out List<byte> read, out bool matched));
                Assert.True(matched);
                Assert.Equal(Encoding.ASCII.GetBytes("OK\r\r\n"), read);
            }
        }
    }
}
