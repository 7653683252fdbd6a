/*
 * Serializes the license state into one byte array in two passes over the same fields. The first
 * pass decides which optional fields are present, sets a bit in Flags for each, pre-encodes the
 * variable-length parts into local arrays, and sums their sizes into contentLength. The second
 * pass allocates exactly that many bytes and copies the fields in a fixed order, advancing an
 * offset by each field's width. Every mask, width and offset comes from BlobReader.ReadInt32 at a
 * fixed position. The call mutates Flags, Certificate and possibly HashBytes as a side effect, so
 * the instance state after ToBlob matches what was written.
 */
using System;
using System.IO;
using System.Text;

namespace Licensing
{
    internal partial class LicenseManager2
    {
        /// <summary>
        /// Returns a new array on each call, but leaves Flags with the presence bits it chose.
        /// Calling it again ORs the same bits in again, so repeated calls keep Flags stable unless
        /// Kind or Checker changed, because those two can also clear their bits.
        /// </summary>
        internal byte[] ToBlob()
        {
            // Stays null unless the comment branch below runs; the write pass later dereferences
            // it under a Flags test, so that test has to select the same bit the comment branch
            // sets.
            byte[] commentBytes = null;
            // The starting size covers the parts written unconditionally, such as the leading
            // Flags word.
            int contentLength = BlobReader.ReadInt32(13376);

            // Each block like this one tests a presence condition, records it in Flags, and adds a
            // fixed field width to the running size.
            if (((int)Flags & BlobReader.ReadInt32(13380)) != BlobReader.ReadInt32(13384))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13388));
                contentLength += BlobReader.ReadInt32(13392);
            }

            // Embeds a key-stream-transformed copy of a nested blob; it runs only when one Flags
            // test passes and another fails.
            if (((int)Flags & BlobReader.ReadInt32(13396)) != BlobReader.ReadInt32(13400)
                && ((int)Flags & BlobReader.ReadInt32(13404)) == BlobReader.ReadInt32(13408))
            {
                // Flags is saved because the recursive call below serializes according to Flags as
                // it stands at call time.
                ActivationFlags oldFields = Flags;
                // Two AND masks and one OR mask reshape Flags so the nested ToBlob produces a
                // different field set from this outer call.
                Flags = (ActivationFlags)(uint)((int)Flags & BlobReader.ReadInt32(13412));
                Flags = (ActivationFlags)(uint)((int)Flags & BlobReader.ReadInt32(13416));
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13420));
                // HashBytes is reused if already set, so the nested blob and its transform are
                // computed once per instance and then cached.
                if (HashBytes == null)
                {
                    // This recursive call also mutates Flags and runs the whole two-pass build, so
                    // the instance is left in the inner call's state until Flags is rebuilt below.
                    byte[] innerBlob = ToBlob();
                    HashBytes = CryptoUtil.ApplyKeyStream(KeyData, innerBlob);
                }
                // Rebuilds Flags from the saved value rather than from the masked one, so the
                // masking above affects only the nested call; one extra bit is ORed in.
                Flags = (ActivationFlags)(uint)((int)oldFields | BlobReader.ReadInt32(13424));
                contentLength += HashBytes.Length;
            }

            if (((int)Flags & BlobReader.ReadInt32(13428)) != BlobReader.ReadInt32(13432))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13436));
                contentLength += BlobReader.ReadInt32(13440);
            }

            if (((int)Flags & BlobReader.ReadInt32(13444)) != BlobReader.ReadInt32(13448))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13452));
                contentLength += BlobReader.ReadInt32(13456);
            }

            if (((int)Flags & BlobReader.ReadInt32(13460)) != BlobReader.ReadInt32(13464))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13468));
                // Hash is variable length, so its size is its byte count plus a fixed-width length
                // prefix written in the second pass.
                contentLength += Hash.Length + BlobReader.ReadInt32(13472);
            }

            if (((int)Flags & BlobReader.ReadInt32(13476)) != BlobReader.ReadInt32(13480))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13484));
                // Length-prefixed string encoding: UTF-8 bytes preceded by a two-byte ushort count
                // of bytes, not characters. For example "héllo" encodes to 6 bytes because "é"
                // takes 2, so the prefix holds 6.
                byte[] textBytes = Encoding.UTF8.GetBytes(Comment);
                // The ushort cast keeps only the low 16 bits, so text over 65535 bytes gets a
                // prefix that no longer matches the copied length. BitConverter uses the machine's
                // byte order.
                byte[] lengthBytes = BitConverter.GetBytes((ushort)textBytes.Length);
                // The array holds the text plus room for the prefix; the prefix and text are then
                // copied at positions read from BlobReader.
                commentBytes = new byte[textBytes.Length + BlobReader.ReadInt32(13488)];
                lengthBytes.CopyTo(commentBytes, BlobReader.ReadInt32(13492));
                textBytes.CopyTo(commentBytes, BlobReader.ReadInt32(13496));
                contentLength += commentBytes.Length;
            }

            if (((int)Flags & BlobReader.ReadInt32(13500)) != BlobReader.ReadInt32(13504))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13508));
                contentLength += BlobReader.ReadInt32(13512);
            }

            if (((int)Flags & BlobReader.ReadInt32(13516)) != BlobReader.ReadInt32(13520))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13524));
                contentLength += BlobReader.ReadInt32(13528);
            }

            if (((int)Flags & BlobReader.ReadInt32(13532)) != BlobReader.ReadInt32(13536))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13540));
                contentLength += BlobReader.ReadInt32(13544);
            }

            if (((int)Flags & BlobReader.ReadInt32(13548)) != BlobReader.ReadInt32(13552))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13556));
                contentLength += BlobReader.ReadInt32(13560);
            }

            if (((int)Flags & BlobReader.ReadInt32(13564)) != BlobReader.ReadInt32(13568))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13572));
                contentLength += BlobReader.ReadInt32(13576);
            }

            if (((int)Flags & BlobReader.ReadInt32(13580)) != BlobReader.ReadInt32(13584))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13588));
                contentLength += BlobReader.ReadInt32(13592);
            }

            if (((int)Flags & BlobReader.ReadInt32(13596)) != BlobReader.ReadInt32(13600))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13604));
                contentLength += BlobReader.ReadInt32(13608);
            }

            if (((int)Flags & BlobReader.ReadInt32(13612)) != BlobReader.ReadInt32(13616))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13620));
                contentLength += BlobReader.ReadInt32(13624);
            }

            // Stays null unless the identity branch runs; it is written later only under a
            // matching Flags test.
            byte[] identityBytes = null;
            if (((int)Flags & BlobReader.ReadInt32(13628)) != BlobReader.ReadInt32(13632))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13636));
                // Certificate is reset to a base value here, then used as a bitmask recording
                // which assembly identity parts follow.
                Certificate = (ClientKey)BlobReader.ReadInt32(13640);
                if (AssemblyIdentity != null)
                {
                    if (!TextUtil.IsEmpty(AssemblyIdentity.Name))
                    {
                        Certificate = (ClientKey)((int)Certificate | BlobReader.ReadInt32(13644));
                    }
                    // Each version component is included only if it lies in a half-open range
                    // [lower, upper) read from BlobReader; components outside it are omitted from
                    // the identity record.
                    if (AssemblyIdentity.Version.Major < BlobReader.ReadInt32(13648)
                        && AssemblyIdentity.Version.Major >= BlobReader.ReadInt32(13652))
                    {
                        Certificate = (ClientKey)((int)Certificate | BlobReader.ReadInt32(13656));
                    }
                    if (AssemblyIdentity.Version.Minor < BlobReader.ReadInt32(13660)
                        && AssemblyIdentity.Version.Minor >= BlobReader.ReadInt32(13664))
                    {
                        Certificate = (ClientKey)((int)Certificate | BlobReader.ReadInt32(13668));
                    }
                    if (AssemblyIdentity.Version.Build < BlobReader.ReadInt32(13672)
                        && AssemblyIdentity.Version.Build >= BlobReader.ReadInt32(13676))
                    {
                        Certificate = (ClientKey)((int)Certificate | BlobReader.ReadInt32(13680));
                    }
                    if (AssemblyIdentity.Version.Revision < BlobReader.ReadInt32(13684)
                        && AssemblyIdentity.Version.Revision >= BlobReader.ReadInt32(13688))
                    {
                        Certificate = (ClientKey)((int)Certificate | BlobReader.ReadInt32(13692));
                    }
                    // The public key token counts as present only when TextUtil.IsEmpty reports
                    // the token array non-empty.
                    if (!TextUtil.IsEmpty((Array)AssemblyIdentity.GetPublicKeyToken()))
                    {
                        Certificate = (ClientKey)((int)Certificate | BlobReader.ReadInt32(13696));
                    }
                }

                // The identity record is built in a separate stream because its length depends on
                // the name and token, and must be known before the final array is allocated.
                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
                // Only the low 8 bits of Certificate are written, so any bit above that would be
                // lost from the record.
                writer.Write((byte)(int)Certificate);
                if (((int)Certificate & BlobReader.ReadInt32(13700)) != 0)
                {
                    // BinaryWriter.Write(string) emits a 7-bit-encoded length prefix followed by
                    // UTF-8 bytes, a different string format from the ushort prefix used elsewhere
                    // in this method.
                    writer.Write(AssemblyIdentity.Name);
                }
                if (((int)Certificate & BlobReader.ReadInt32(13704)) != 0)
                {
                    // Version components are ints, so each takes 4 bytes in the record.
                    writer.Write(AssemblyIdentity.Version.Major);
                }
                if (((int)Certificate & BlobReader.ReadInt32(13708)) != 0)
                {
                    writer.Write(AssemblyIdentity.Version.Minor);
                }
                if (((int)Certificate & BlobReader.ReadInt32(13712)) != 0)
                {
                    writer.Write(AssemblyIdentity.Version.Build);
                }
                if (((int)Certificate & BlobReader.ReadInt32(13716)) != 0)
                {
                    writer.Write(AssemblyIdentity.Version.Revision);
                }
                if (((int)Certificate & BlobReader.ReadInt32(13720)) != 0)
                {
                    // A null token is replaced with a zero-filled array of a fixed size, so the
                    // record keeps the same shape when the token bit is set.
                    byte[] token = AssemblyIdentity.GetPublicKeyToken();
                    if (token == null)
                        token = new byte[BlobReader.ReadInt32(13724)];
                    writer.Write(token);
                }
                // The bytes are taken before the writer is closed; closing afterwards does not
                // change the array already obtained.
                identityBytes = stream.ToArray();
                contentLength += identityBytes.Length;
                writer.Close();
            }

            byte[] hostnameBytes = null;
            if (((int)Flags & BlobReader.ReadInt32(13728)) != BlobReader.ReadInt32(13732))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13736));
                // Hostname uses the same ushort-prefixed UTF-8 layout as the comment.
                byte[] textBytes = Encoding.UTF8.GetBytes(Hostname);
                byte[] lengthBytes = BitConverter.GetBytes((ushort)textBytes.Length);
                hostnameBytes = new byte[textBytes.Length + BlobReader.ReadInt32(13740)];
                lengthBytes.CopyTo(hostnameBytes, BlobReader.ReadInt32(13744));
                textBytes.CopyTo(hostnameBytes, BlobReader.ReadInt32(13748));
                contentLength += hostnameBytes.Length;
            }

            if (((int)Flags & BlobReader.ReadInt32(13752)) != BlobReader.ReadInt32(13756))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13760));
                // ChecksumBytes is variable length; it adds its own length plus a prefix width,
                // and the write pass stores that prefix as a single byte.
                contentLength += ChecksumBytes.Length + BlobReader.ReadInt32(13764);
            }

            if (((int)Flags & BlobReader.ReadInt32(13768)) != BlobReader.ReadInt32(13772))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13776));
                contentLength += BlobReader.ReadInt32(13780);
            }

            byte[] activationCodeBytes = null;
            if (((int)Flags & BlobReader.ReadInt32(13784)) != BlobReader.ReadInt32(13788))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13792));
                // ActivationCodeValue uses the same ushort-prefixed UTF-8 layout.
                byte[] textBytes = Encoding.UTF8.GetBytes(ActivationCodeValue);
                byte[] lengthBytes = BitConverter.GetBytes((ushort)textBytes.Length);
                activationCodeBytes = new byte[textBytes.Length + BlobReader.ReadInt32(13796)];
                lengthBytes.CopyTo(activationCodeBytes, BlobReader.ReadInt32(13800));
                textBytes.CopyTo(activationCodeBytes, BlobReader.ReadInt32(13804));
                contentLength += activationCodeBytes.Length;
            }

            if (((int)Flags & BlobReader.ReadInt32(13808)) != BlobReader.ReadInt32(13812))
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13816));
                contentLength += BlobReader.ReadInt32(13820);
            }

            // Kind and Checker are handled differently from the other fields: when zero, their
            // presence bit is cleared with an AND mask instead of being left as it was.
            if ((int)Kind != 0)
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13824));
                contentLength += BlobReader.ReadInt32(13828);
            }
            else
            {
                Flags = (ActivationFlags)(uint)((int)Flags & BlobReader.ReadInt32(13832));
            }

            // Checker also acts as a bitmask of extra trailing fields, tested in the three blocks
            // below.
            if ((int)Checker != 0)
            {
                Flags = (ActivationFlags)(uint)((int)Flags | BlobReader.ReadInt32(13836));
                contentLength += BlobReader.ReadInt32(13840);
            }
            else
            {
                Flags = (ActivationFlags)(uint)((int)Flags & BlobReader.ReadInt32(13844));
            }

            // These Checker-driven sizes are not recorded in Flags; a reader recovers them from
            // the Checker byte itself.
            if (((int)Checker & BlobReader.ReadInt32(13848)) != 0)
            {
                contentLength += BlobReader.ReadInt32(13852);
            }
            if (((int)Checker & BlobReader.ReadInt32(13856)) != 0)
            {
                // ExpectedHash has a length prefix that is cast to short when written.
                contentLength += ExpectedHash.Length + BlobReader.ReadInt32(13860);
            }

            byte[] captionBytes = null;
            if (((int)Checker & BlobReader.ReadInt32(13864)) != 0)
            {
                // The caption uses the same ushort-prefixed UTF-8 layout as the other strings.
                byte[] textBytes = Encoding.UTF8.GetBytes(CaptionText);
                byte[] lengthBytes = BitConverter.GetBytes((ushort)textBytes.Length);
                captionBytes = new byte[textBytes.Length + BlobReader.ReadInt32(13868)];
                lengthBytes.CopyTo(captionBytes, BlobReader.ReadInt32(13872));
                textBytes.CopyTo(captionBytes, BlobReader.ReadInt32(13876));
                contentLength += captionBytes.Length;
            }

            // Sized exactly from the first pass. If any write below advanced past a size not
            // counted above, CopyTo or the indexer would throw on this array.
            byte[] ret = new byte[contentLength];

            int offset = BlobReader.ReadInt32(13880);
            // Flags is written first and as its final value, after every presence bit above has
            // been set or cleared, so a reader can decode which fields follow.
            byte[] vBuffer = BitConverter.GetBytes((uint)Flags);
            vBuffer.CopyTo(ret, offset);
            offset += BlobReader.ReadInt32(13884);

            // From here the write tests must follow the sizing pass field for field; the order of
            // these blocks is the wire order.
            if (((int)Flags & BlobReader.ReadInt32(13888)) != BlobReader.ReadInt32(13892))
            {
                vBuffer = BitConverter.GetBytes((int)Access);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(13896);
            }
            if (((int)Flags & BlobReader.ReadInt32(13900)) != BlobReader.ReadInt32(13904))
            {
                // ToFileTime produces an 8-byte Windows file time and throws
                // ArgumentOutOfRangeException for dates before the file-time epoch.
                vBuffer = BitConverter.GetBytes(CreatedUtc.ToFileTime());
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(13908);
            }
            if (((int)Flags & BlobReader.ReadInt32(13912)) != BlobReader.ReadInt32(13916))
            {
                vBuffer = BitConverter.GetBytes(ExpiresOn.ToFileTime());
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(13920);
            }
            if (((int)Flags & BlobReader.ReadInt32(13924)) != BlobReader.ReadInt32(13928))
            {
                // The Hash length prefix is a short, so lengths above 32767 wrap in the prefix,
                // while the full array is still copied.
                vBuffer = BitConverter.GetBytes((short)Hash.Length);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(13932);
                Hash.CopyTo(ret, offset);
                offset += Hash.Length;
            }
            if (((int)Flags & BlobReader.ReadInt32(13936)) != BlobReader.ReadInt32(13940))
            {
                vBuffer = BitConverter.GetBytes(Priority);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(13944);
            }
            if (((int)Flags & BlobReader.ReadInt32(13948)) != BlobReader.ReadInt32(13952))
            {
                vBuffer = BitConverter.GetBytes(Checksum);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(13956);
            }
            if (((int)Flags & BlobReader.ReadInt32(13960)) != BlobReader.ReadInt32(13964))
            {
                vBuffer = BitConverter.GetBytes(BuildNumber2);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(13968);
            }
            if (((int)Flags & BlobReader.ReadInt32(13972)) != BlobReader.ReadInt32(13976))
            {
                vBuffer = BitConverter.GetBytes(Index);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(13980);
            }
            if (((int)Flags & BlobReader.ReadInt32(13984)) != BlobReader.ReadInt32(13988))
            {
                // DaysLeftRaw is truncated to one byte, keeping only its low 8 bits.
                ret[offset] = (byte)DaysLeftRaw;
                offset += BlobReader.ReadInt32(13992);
            }
            if (((int)Flags & BlobReader.ReadInt32(13996)) != BlobReader.ReadInt32(14000))
            {
                vBuffer = BitConverter.GetBytes(BuildNumber);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(14004);
            }
            if (((int)Flags & BlobReader.ReadInt32(14008)) != BlobReader.ReadInt32(14012))
            {
                vBuffer = BitConverter.GetBytes(PeriodDays);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(14016);
            }
            if (((int)Flags & BlobReader.ReadInt32(14020)) != BlobReader.ReadInt32(14024))
            {
                vBuffer = BitConverter.GetBytes(MajorVersion);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(14028);
            }
            if (((int)Flags & BlobReader.ReadInt32(14032)) != BlobReader.ReadInt32(14036))
            {
                // commentBytes already contains its own prefix, so it is copied whole.
                commentBytes.CopyTo(ret, offset);
                offset += commentBytes.Length;
            }
            // The nested blob is copied only if it exists and is longer than a threshold. If it is
            // skipped while its size was counted, the trailing bytes of ret stay zero.
            if (((int)Flags & BlobReader.ReadInt32(14040)) != BlobReader.ReadInt32(14044)
                && HashBytes != null && HashBytes.Length > BlobReader.ReadInt32(14048))
            {
                HashBytes.CopyTo(ret, offset);
                offset += HashBytes.Length;
            }
            if (((int)Flags & BlobReader.ReadInt32(14052)) != BlobReader.ReadInt32(14056))
            {
                // The identity record keeps the layout built with BinaryWriter, starting with the
                // Certificate byte.
                identityBytes.CopyTo(ret, offset);
                offset += identityBytes.Length;
            }
            if (((int)Flags & BlobReader.ReadInt32(14060)) != BlobReader.ReadInt32(14064))
            {
                hostnameBytes.CopyTo(ret, offset);
                offset += hostnameBytes.Length;
            }
            if (((int)Flags & BlobReader.ReadInt32(14068)) != BlobReader.ReadInt32(14072))
            {
                // A one-byte length prefix, so a ChecksumBytes array longer than 255 bytes gets a
                // wrapped prefix while all of its bytes are still copied.
                ret[offset] = (byte)ChecksumBytes.Length;
                offset += BlobReader.ReadInt32(14076);
                ChecksumBytes.CopyTo(ret, offset);
                offset += ChecksumBytes.Length;
            }
            if (((int)Flags & BlobReader.ReadInt32(14080)) != BlobReader.ReadInt32(14084))
            {
                // CacheDuration is stored as its raw tick count, a long.
                vBuffer = BitConverter.GetBytes(CacheDuration.Ticks);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(14088);
            }
            if (((int)Flags & BlobReader.ReadInt32(14092)) != BlobReader.ReadInt32(14096))
            {
                activationCodeBytes.CopyTo(ret, offset);
                offset += activationCodeBytes.Length;
            }
            if (((int)Flags & BlobReader.ReadInt32(14100)) != BlobReader.ReadInt32(14104))
            {
                vBuffer = BitConverter.GetBytes(AttemptCount);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(14108);
            }
            // Kind and Checker take one byte each, so only their low 8 bits are stored.
            if (((int)Flags & BlobReader.ReadInt32(14112)) != BlobReader.ReadInt32(14116))
            {
                ret[offset] = (byte)(int)Kind;
                offset += BlobReader.ReadInt32(14120);
            }
            if (((int)Flags & BlobReader.ReadInt32(14124)) != BlobReader.ReadInt32(14128))
            {
                ret[offset] = (byte)(int)Checker;
                offset += BlobReader.ReadInt32(14132);
            }
            // The Checker-dependent fields come last and are tested against Checker rather than
            // Flags, mirroring the sizing blocks above.
            if (((int)Checker & BlobReader.ReadInt32(14136)) != 0)
            {
                // This writes the field expiresAt, which is different from ExpiresOn written
                // earlier.
                vBuffer = BitConverter.GetBytes(expiresAt.ToFileTime());
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(14140);
            }
            if (((int)Checker & BlobReader.ReadInt32(14144)) != 0)
            {
                // The same short-prefix layout as Hash.
                vBuffer = BitConverter.GetBytes((short)ExpectedHash.Length);
                vBuffer.CopyTo(ret, offset);
                offset += BlobReader.ReadInt32(14148);
                ExpectedHash.CopyTo(ret, offset);
                offset += ExpectedHash.Length;
            }
            if (((int)Checker & BlobReader.ReadInt32(14152)) != 0)
            {
                captionBytes.CopyTo(ret, offset);
                offset += captionBytes.Length;
            }
            // When every write matched the sizing pass, offset equals contentLength here.
            return ret;
        }
    }
}
