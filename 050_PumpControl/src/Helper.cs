/*
 * Static helpers for the pump transports. One set decodes typed values from a block of Modbus
 * registers (Memory<ushort>), indexed as register address minus the block's first address. These
 * helpers log on failure and return 0 or "" instead of throwing. Another set compares register
 * arrays and DM1 lists to detect newly raised faults. GetDiagMessages turns ten diagnostic
 * registers into message objects, keeping earlier instances so their timestamps survive. The rest
 * format and parse numbers, pack values into byte buffers, convert hex strings, look up MAC
 * addresses, and convert units.
 */
using System.Globalization;
using PumpControl.Comm.GoesModbus;
using PumpControl.Models;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.IO.Ports;

namespace PumpControl
{
    public static class Helper
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns true when the bit is unchanged, and newState always receives the new bit.
        /// Example: previous 0x0004, new 0x0000, position 2 gives previousState true and newState
        /// false, so the result is false.
        /// </summary>
        public static bool CompareBits(ushort previousValue, ushort newValue, int position, out bool newState)
        {
            bool previousState = (previousValue & (1 << position)) > 0;
            newState = (newValue & (1 << position)) > 0;

            if (previousState == newState)
                return true;

            return false;
        }

        /// <summary>
        /// bitPosition 0 to 15 covers the register. A higher position shifts past 16 bits and
        /// always yields false.
        /// </summary>
        public static bool CheckBit(ushort register, ushort bitPosition)
        {
            return (register & (1 << bitPosition)) != 0;
        }

        /// <summary>
        /// The index is registerAddress - offset. Example: a block read from register 100 with
        /// offset 100 maps register 104 to index 4. A negative or too-large index makes Slice
        /// throw, which is logged and returns 0.
        /// </summary>
        public static float GetFloat(Memory<ushort> data, ushort registerAddress, ushort offset)
        {
            try
            {
                var bytes = data.Slice(registerAddress - offset, 2).ToArray().AsSpan();
                // Span.Reverse swaps the two 16-bit words, not bytes inside a word, so the first
                // register is the high word. Example: [0x3F80, 0x0000] becomes [0x0000, 0x3F80],
                // which reinterprets as 1.0f. ToArray makes a copy, so the source block is left
                // untouched.
                bytes.Reverse(); // change non-Intel byte order to Intel byte order
                var value = MemoryMarshal.Cast<ushort, float>(bytes)[0];

                // Non-finite readings are reported as 0 so they never reach displays or
                // calculations.
                if (float.IsNaN(value) || float.IsInfinity(value))
                    return 0f;

                return value;
            }
            catch (Exception e)
            {
                logger.Error(e, $"GetFloat error. Register: {registerAddress}. ");
                return 0f;
            }
        }

        /// <summary>
        /// Unlike GetInt2Reg, the words are not swapped, so here the first register is the low
        /// word. Example: [0x0001, 0x0000] gives 1.
        /// </summary>
        public static int GetInt2Reg2(Memory<ushort> data, ushort registerAddress, ushort offset)
        {
            try
            {
                var bytes = data.Slice(registerAddress - offset, 2).Span;
                var value = MemoryMarshal.Cast<ushort, int>(bytes)[0];

                return value;
            }
            catch (Exception e)
            {
                logger.Error(e, $"GetFloat error. Register: {registerAddress}. ");
                return 0;
            }
        }
        public static int GetInt2Reg(Memory<ushort> data, ushort registerAddress, ushort offset)
        {
            try
            {
                var bytes = data.Slice(registerAddress - offset, 2).ToArray().AsSpan();
                bytes.Reverse(); // change non-Intel byte order to Intel byte order
                var value = MemoryMarshal.Cast<ushort, int>(bytes)[0];

                return value;
            }
            catch (Exception e)
            {
                logger.Error(e, $"GetFloat error. Register: {registerAddress}. ");
                return 0;
            }
        }

        public static ushort GetUshort(Memory<ushort> data, ushort registerAddress, ushort offset)
        {
            try
            {
                var span = data.Slice(registerAddress - offset, 1);
                var d = span.Span;

                var value = d[0];

                return value;
            }
            catch (Exception e)
            {
                logger.Error(e, $"GetUshort error. Register: {registerAddress}. ");
                return 0;
            }
        }

        /// <summary>
        /// Reads the register as signed before scaling. Example: 0xFFF6 is -10, and with factor 0.1
        /// the result is -1.0.
        /// </summary>
        public static float ConvertShortToFloat(Memory<ushort> data, ushort registerAddress, ushort offset, float factor = 1)
        {
            var value = GetShort(data, registerAddress, offset);
            return value * factor;
        }

        /// <summary>
        /// Same word swap as GetFloat: the first register is the high half of the 32-bit value.
        /// </summary>
        public static uint GetUint(Memory<ushort> data, ushort registerAddress, ushort offset)
        {
            try
            {
                var bytes = data.Slice(registerAddress - offset, 2).ToArray().AsSpan();
                bytes.Reverse(); // change non-Intel byte order to Intel byte order
                var value = MemoryMarshal.Cast<ushort, uint>(bytes)[0];

                return value;
            }
            catch (Exception e)
            {
                logger.Error(e, $"GetUint error. Register: {registerAddress}. ");
                return 0;
            }
        }

        /// <summary>
        /// bytePosition 1 selects the low byte and any other value selects the high byte. Example:
        /// 0x12AB gives 0xAB for 1 and 0x12 for 2.
        /// </summary>
        public static byte GetByte(Memory<ushort> data, ushort registerAddress, int bytePosition, ushort offset)
        {
            try
            {
                if (bytePosition == 1)
                {
                    var span = data.Slice(registerAddress - offset, 1);
                    var d = span.Span;
                    return (byte)(d[0] & 0xFF);
                }
                else
                {
                    var span = data.Slice(registerAddress - offset, 1);
                    var d = span.Span;
                    return (byte)(d[0] >> 8);
                }
            }
            catch (Exception e)
            {
                logger.Error(e, $"GetByte error. Register: {registerAddress}. ");
                return 0;
            }
        }

        public static short GetShort(Memory<ushort> data, ushort registerAddress, ushort offset)
        {
            try
            {
                var span = data.Slice(registerAddress - offset, 1);
                var d = span.Span;

                // The cast reinterprets the bits, so 0x8000 becomes -32768.
                return (short)d[0];
            }
            catch (Exception e)
            {
                logger.Error(e, $"GetShort error. Register: {registerAddress}. ");
                return 0;
            }
        }

        /// <summary>
        /// Builds the 10-word layout that GetDiagMessages expects: eight registers from the first
        /// address followed by two from the second.
        /// </summary>
        public static ushort[] GetDiagArray(Memory<ushort> data, ushort registerAddress1, ushort registerAddress2, ushort offset)
        {
            try
            {
                var diagArray1 = data.Slice(registerAddress1 - offset, 8).Span.ToArray();
                var diagArray2 = data.Slice(registerAddress2 - offset, 2).Span.ToArray();

                var diagArray = diagArray1.Concat(diagArray2).ToArray();

                return diagArray;
            }
            catch (Exception e)
            {
                logger.Error(e, $"GetDiagArray error. Register: {registerAddress1}/{registerAddress2}. ");
                // Ten zero words let callers continue as if no diagnostic bit were set.
                return new ushort[10];
            }
        }

        /// <summary>
        /// Returns true only when both arrays are non-null, the same length and equal.
        /// newPositiveBits reports whether any bit went from 0 to 1. Example: old [0x0001] and new
        /// [0x0003] raise bit 1, so the result is false with newPositiveBits true. Old [0x0003] and
        /// new [0x0001] only clear a bit, so the result is false with newPositiveBits false.
        /// </summary>
        public static bool CompareArrays(ushort[] newArray, ushort[] oldArray, out bool newPositiveBits)
        {
            newPositiveBits = false;

            if (newArray == null || oldArray == null)
                return false;
            else if (newArray.Length != oldArray.Length)
                return false;
            else
            {
                bool arraysAreEqual = true;

                for (int i = 0; i < newArray.Length; i++)
                {
                    for (ushort bit = 0; bit < 16; bit++)
                    {
                        if (!CheckBit(oldArray[i], bit) && CheckBit(newArray[i], bit))
                        {
                            newPositiveBits = true;
                            // An earlier element already differed and a rising bit has been found,
                            // so both outputs are final. In the first differing element the bits
                            // are checked before arraysAreEqual is cleared, so the loop keeps
                            // going there.
                            if (!arraysAreEqual) // exit loop if positive bit is new
                                return false;
                        }
                    }

                    if (newArray[i] != oldArray[i])
                        arraysAreEqual = false;
                }

                return arraysAreEqual;
            }
        }

        /// <summary>
        /// Returns true only for equal non-null lists. With equal counts, the lists are compared
        /// position by position. A differing position whose new entry has a non-zero SPN sets
        /// newOrChanged and ends the loop. Differences whose new entry has SPN 0 only make the
        /// result false.
        /// </summary>
        public static bool CompareDm1Messages(List<DiagMessageModel> newM1, List<DiagMessageModel> oldM1, out bool newOrChanged)
        {
            newOrChanged = false;

            if (newM1 == null || oldM1 == null)
                return false;
            else if (newM1.Count != oldM1.Count)
            {
                // The callers pass the list just read second: a message in it with a non-zero SPN
                // that the first list lacks is new.
                newOrChanged = oldM1.Exists(m => m.SPN != 0 && !newM1.Exists(x => DiagMessageModel.DM1MessagesAreEqual(x, m)));
                return false;
            }
            else
            {
                bool arraysAreEqual = true;

                for (int i = 0; i < newM1.Count; i++)
                {
                    var equal = DiagMessageModel.DM1MessagesAreEqual(newM1[i], oldM1[i]);

                    if (!equal)
                    {
                        arraysAreEqual = false;

                        if (newM1[i].SPN != 0) // if not no error message
                        {
                            newOrChanged = true;
                            return false;
                        }
                    }
                }

                return arraysAreEqual;
            }
        }

        /// <summary>
        /// The register at registerAddress + 1 holds the character count, and the text starts at
        /// registerAddress + 2 with one UTF-16 code unit per register. Example: with offset 0 and
        /// data[201] = 3, address 200 reads data[202..204] as 6 bytes, which is 3 characters. A
        /// count outside 1 to 999 returns "".
        /// </summary>
        public static string GetText(Memory<ushort> data, ushort registerAddress, ushort offset)
        {
            try
            {
                var count = GetShort(data, (ushort)(registerAddress + 1), offset);

                if (count > 0 && count < 1000)
                {
                    var span = data.Slice(registerAddress - offset + 2, count).Span;
                    var bytes = MemoryMarshal.Cast<ushort, byte>(span);

                    return System.Text.Encoding.Unicode.GetString(bytes.ToArray(), 0, count * 2);
                }
                else
                    return "";
            }
            catch (Exception e)
            {
                logger.Error(e, $"GetString error. Register: {registerAddress}. ");
                return "";
            }
        }

        public enum DataTypes
        {
            t_float, int16, uint16, int32, uint32, t_byte, t_byteHigh, t_byteLow, bit
        }

        /// <summary>
        /// Replaces NaN and ±Infinity with 0 in place.
        /// </summary>
        public static void ReplaceNanAndInfinityValues(ref float[] dataArray)
        {
            for (int i = 0; i < dataArray.Length; i++)
            {
                if (IsNaNOrInfinity(dataArray[i]))
                    dataArray[i] = 0;
            }
        }

        public static bool IsNaNOrInfinity(float value)
        {
            if (float.IsNaN(value))
                return true;
            else if (float.IsInfinity(value))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Separators go only between values. Example: [1.5, 2] with ";", "," and rounding 1 gives
        /// "1,5;2".
        /// </summary>
        public static string DataArrayToString(float[] dataArray, string dataSeparator, string decimalSeparator, int rounding)
        {
            var text = new System.Text.StringBuilder();

            if (dataArray.Length == 0)
                return "";

            for (int i = 0; i < dataArray.Length - 1; i++)
            {
                text.Append(FloatToString(dataArray[i], decimalSeparator, rounding));
                text.Append(dataSeparator);
            }

            text.Append(FloatToString(dataArray[dataArray.Length - 1], decimalSeparator, rounding));

            return text.ToString();
        }

        /// <summary>
        /// Formats with en-US so the decimal point is always "." before it is replaced. A rounding
        /// of 0 or less means no rounding.
        /// </summary>
        public static string FloatToString(float value, string decimalSeparator, int rounding)
        {
            var cultureUsa = new CultureInfo("en-US");

            if (rounding <= 0)
            {
                return value.ToString(cultureUsa).Replace(".", decimalSeparator);
            }
            else
            {
                return Math.Round(value, rounding).ToString(cultureUsa).Replace(".", decimalSeparator);
            }
        }

        /// <summary>
        /// inValue must not be null. Commas become dots first, so "1,5" parses as 1.5, but
        /// "1,000.5" becomes "1.000.5" and fails. A trailing dot leaves outValue at -1. Any other
        /// failure leaves the 0 that TryParse sets.
        /// </summary>
        public static bool TryConvertToDouble(string inValue, out double outValue)
        {
            outValue = -1;

            var value = inValue.Replace(",", ".");

            if (value.EndsWith(".")) // if number would be like "123."
                return false;

            var styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                    NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;

            var culture = CultureInfo.CreateSpecificCulture("en-GB");

            if (Double.TryParse(value, styles, culture, out outValue))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// BitConverter reads in the host's byte order. An unknown type and any exception, such as
        /// too few bytes after startPosistion, both return -919191. t_byteLow and t_byteHigh return
        /// nibbles: 0xA7 gives 7 and 10.
        /// </summary>
        public static float ParseValue(byte[] data, DataTypes dataType, int startPosistion, int bitPosition = 0)
        {
            try
            {
                var temp = new byte[1];
                switch (dataType)
                {
                    case DataTypes.t_float:
                        temp = new byte[4];
                        Array.Copy(data, startPosistion, temp, 0, 4);
                        return (float)BitConverter.ToSingle(temp, 0);
                    case DataTypes.int16:
                        temp = new byte[2];
                        Array.Copy(data, startPosistion, temp, 0, 2);
                        return BitConverter.ToInt16(temp, 0);
                    case DataTypes.uint16:
                        temp = new byte[2];
                        Array.Copy(data, startPosistion, temp, 0, 2);
                        return BitConverter.ToUInt16(temp, 0);
                    case DataTypes.int32:
                        temp = new byte[4];
                        Array.Copy(data, startPosistion, temp, 0, 4);
                        return BitConverter.ToInt32(temp, 0);
                    case DataTypes.uint32:
                        temp = new byte[4];
                        Array.Copy(data, startPosistion, temp, 0, 4);
                        return BitConverter.ToUInt32(temp, 0);
                    case DataTypes.t_byteLow:
                        var tempByteLow = data[startPosistion];
                        return (tempByteLow & 0b00001111);
                    case DataTypes.t_byteHigh:
                        var tempByteHigh = data[startPosistion];
                        return (tempByteHigh & 0b11110000) >> 4;
                    case DataTypes.t_byte:
                        return data[startPosistion];
                    case DataTypes.bit:
                        var bit = (byte)(1 << bitPosition);
                        return ((data[startPosistion] & bit) == 0 ? 0 : 1);
                    default:
                        return -919191;
                }
            }
            catch
            {
                return -919191;
            }
        }

        /// <summary>
        /// The boxed type must match exactly. An int or double matches no branch and leaves data
        /// unchanged. Short and ushort values are written low byte first. Floats use BitConverter
        /// in host order.
        /// </summary>
        public static void SetBytes(ref byte[] data, object value, int startPosition, int bitPosition = 0)
        {
            if (value is byte) // Byte
            {
                data[startPosition] = (byte)value;
            }
            else if (value is short) // T_Word
            {
                var temp = (short)value;

                data[startPosition] = (byte)(temp & 0xFF);
                data[startPosition + 1] = (byte)(temp >> 8);
            }
            else if (value is ushort) // T_Word
            {
                var temp = (ushort)value;

                data[startPosition] = (byte)(temp & 0xFF);
                data[startPosition + 1] = (byte)(temp >> 8);
            }
            else if (value is float) // T_Float
            {
                byte[] temp = BitConverter.GetBytes((float)value);

                data[startPosition] = temp[0];
                data[startPosition + 1] = temp[1];
                data[startPosition + 2] = temp[2];
                data[startPosition + 3] = temp[3];
            }
            else if (value is bool) // T_Bit
            {
                if ((bool)value)
                    data[startPosition] |= (byte)(1 << bitPosition);
                else
                    data[startPosition] &= (byte)~(1 << bitPosition);
            }
        }

        /// <summary>
        /// Sets or clears one bit of data[index] and leaves the other bits as they are.
        /// </summary>
        public static void SetBit(ref ushort[] data, int index, int bitPosition, bool value)
        {
            if (value)
                data[index] |= (ushort)(1 << bitPosition);
            else
                data[index] &= (ushort)~(1 << bitPosition);
        }

        public static string ByteArrayToString(byte[] ba)
        {
            return ByteArrayToString(ba, ba.Length);
        }

        /// <summary>
        /// length may be shorter than the array to print only a prefix, and writes two uppercase
        /// hex digits per byte. Example: {0x0A, 0xFF} gives "0AFF".
        /// </summary>
        public static string ByteArrayToString(byte[] ba, int length)
        {
            System.Text.StringBuilder hex = new System.Text.StringBuilder(length * 2);
            for (int i = 0; i < length; i++)
                hex.AppendFormat("{0:X2}", ba[i]);
            return hex.ToString();
        }

        /// <summary>
        /// hex must have an even length, because an odd one makes the last Substring throw. Upper
        /// and lower case digits are both accepted.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        /// <summary>
        /// Walks the same 10-word layout as GetDiagArray. Words 0 to 7 map to registerAddress + i,
        /// and words 8 and 9 map to registerAddress2 and registerAddress2 + 1. Each set bit becomes
        /// one message.
        /// </summary>
        public static List<DiagMessageModel> GetDiagMessages(Device device, GoesModbusDiagMess diagnosticMessages, ushort registerAddress, ushort registerAddress2, ushort[] diagArray, List<DiagMessageModel> previousDiagMessages, DiagMessageModel.MessageSources source)
        {
            var diagMessages = new List<DiagMessageModel>();

            try
            {
                for (ushort i = 0; i < 10; i++)
                {
                    var register = (ushort)(registerAddress + i);

                    if (i >= 8)
                        register = (ushort)(registerAddress2 + i - 8);

                    for (ushort bit = 0; bit < 16; bit++)
                    {
                        if (CheckBit(diagArray[i], bit))
                        {
                            var id = diagnosticMessages.GetIdentifier(register, bit);

                            // Reusing the earlier instance keeps its original timestamp, so only
                            // IDs not seen before get DateTime.Now.
                            var prevMessageIndex = previousDiagMessages.FindIndex(x => x.ID == id);

                            if (prevMessageIndex == -1)
                            {
                                // get message, timestamp, source, type
                                var type = DiagMessageModel.MessageType.Warning;

                                // Words 0 to 3 are warnings and words 4 to 9 are errors.
                                if (i >= 4)
                                    type = DiagMessageModel.MessageType.Error;

                                string text = diagnosticMessages.GetMessage(id, device.DeviceSettings.Language);
                                diagMessages.Add(new DiagMessageModel(device, id, DateTime.Now, text, source, type));
                            }
                            else
                                diagMessages.Add(previousDiagMessages[prevMessageIndex]);
                        }
                    }
                }

                return diagMessages;
            }
            catch (Exception e)
            {
                // Any failure, such as a diagArray shorter than 10, returns the messages collected
                // so far.
                logger.Error(e, $"GetDiagMessages error. Register: {registerAddress}. ");
                return diagMessages;
            }

        }

        public static string GetMacAddress(string ip)
        {
            try
            {
                var pProcess = new System.Diagnostics.Process();
                pProcess.StartInfo.FileName = "arp";
                pProcess.StartInfo.Arguments = "-a ";
                pProcess.StartInfo.UseShellExecute = false;
                pProcess.StartInfo.RedirectStandardOutput = true;
                pProcess.StartInfo.CreateNoWindow = true;
                pProcess.Start();
                string cmdOutput = pProcess.StandardOutput.ReadToEnd();
                // Captures an IP, optional whitespace, then six hex pairs optionally joined by
                // hyphens. The IP must equal the argument exactly, and the MAC is returned as
                // printed. No match or an error gives "".
                string pattern = @"(?<ip>([0-9]{1,3}\.?){4})\s*(?<mac>([a-f0-9]{2}-?){6})";
                foreach (Match m in Regex.Matches(cmdOutput, pattern, RegexOptions.IgnoreCase))
                {
                    if (m.Groups["ip"].Value == ip)
                        return m.Groups["mac"].Value;
                }

                return "";
            }
            catch (Exception e)
            {
                logger.Error(e, $"GetMacAddress error");
                return "";
            }
        }

        /// <summary>
        /// Cancellation ends the wait early without throwing, so the caller carries on normally.
        /// </summary>
        public static async Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            try
            {
                await Task.Delay(delay, cancellationToken);
            }
            catch (OperationCanceledException) { }
        }

        public static string[] GetSerialPortNames()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// Both parts must be non-blank. Example: "abc" and "7" give "abc-7".
        /// </summary>
        public static bool GetUID(string cloudLicenseId, string unitId, out string uid)
        {
            uid = "";

            if (string.IsNullOrWhiteSpace(cloudLicenseId))
                return false;
            else if (string.IsNullOrWhiteSpace(unitId))
                return false;

            uid = cloudLicenseId + "-" + unitId;
            return true;
        }

        public static float FahrenheitToCelsius(float fahrValue)
        {
            // Example: 212 °F gives 100 °C.
            return (fahrValue - 32) * 5 / 9;
        }

        public static float CelsiusToFahrenheit(float celsiusValue)
        {
            return celsiusValue * 9 / 5 + 32;
        }
        public static float PsiToBar(float psi)
        {
            // 14.5038 psi is about 1 bar, and BarToPsi is its reciprocal.
            return psi * 0.0689475F;
        }
        public static float BarToPsi(float bar)
        {
            return bar * 14.503773F;
        }

        public static float BblToCubic(float bbl)
        {
            // One barrel is 0.158987 m³, and CubicToBbl applies the reciprocal factor.
            return bbl * 0.158987F;
        }

        public static float CubicToBbl(float cubic)
        {
            return cubic * 6.28981F;
        }
    }
}
