/*
 * Loads two embedded resources into byte tables when their types are first used, then reads
 * numbers and length-prefixed strings from them by fixed offset. The license decoder takes every
 * count, index, separator, split option and result flag from these tables. A license arrives as
 * UTF-16 bytes and is Base64-decoded and AES-decrypted. It is then split on outer, inner and
 * character separators into a header holding three ushort fields and three integers. Any failure
 * on that path falls back to values read from the same table, so every output is assigned either
 * way.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Licensing {

 internal class ProtectionException : Exception {
  public ProtectionException(string message) : base(message) {
  }
 }

 internal class BlobReader {

  /// <summary>
  /// Filled once by the static constructor; every read helper below indexes into it directly.
  /// </summary>
  internal static readonly byte[] Blob;

  internal readonly int Reserved;

  /// <summary>
  /// The resource name is stored Base64-encoded and turned back into UTF-8 text before the lookup.
  /// </summary>
  static BlobReader() {
   if (Blob == null) {
    string resourceName = "QXJjdGlvbi5MaWNlbnNpbmcl";
    byte[] nameBytes = Convert.FromBase64String(resourceName);
    resourceName = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
    Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
    Blob = PayloadDecoder.DecodeWithFallback(97L, resource);
   }
  }

  /// <summary>
  /// BitConverter uses machine byte order and throws ArgumentOutOfRangeException when fewer than
  /// four bytes remain after offset.
  /// </summary>
  internal static int ReadInt32(int offset) {
   return BitConverter.ToInt32(Blob, offset);
  }

  internal static long ReadInt64(int offset) {
   return BitConverter.ToInt64(Blob, offset);
  }

  internal static float ReadSingle(int offset) {
   return BitConverter.ToSingle(Blob, offset);
  }

  internal static double ReadDouble(int offset) {
   return BitConverter.ToDouble(Blob, offset);
  }

  /// <summary>
  /// The first byte's top bits choose the prefix width: 0x is one byte, 10 is two bytes, 11 is four
  /// bytes.
  /// </summary>
  internal static void CopyBlock(Array destination, int offset) {
   int length = 0;
   if ((Blob[offset] & 128) == 0) {
    length = Blob[offset];
    offset++;
   } else if ((Blob[offset] & 64) == 0) {
    // -129 clears bit 7, so bytes 0x81 0x02 give (1 << 8) | 2 = 258 bytes after a two-byte prefix.
    length = (Blob[offset] & -129) << 8;
    length |= Blob[offset + 1];
    offset += 2;
   } else {
    // -193 clears bits 7 and 6, leaving 30 bits for the length.
    length = (Blob[offset] & -193) << 24;
    length |= Blob[offset + 1] << 16;
    length |= Blob[offset + 2] << 8;
    length |= Blob[offset + 3];
    offset += 4;
   }
   if (length < 1) {
    return;
   }
   // Copies to the start of destination, which must be a primitive array with at least length
   // bytes of room.
   Buffer.BlockCopy(Blob, offset, destination, 0, length);
  }
 }

 internal class StringTable {

  internal static readonly byte[] Blob;

  static StringTable() {
   if (Blob == null) {
    string resourceName = "QXJjdGlvbi5MaWNlbnNpbmck";
    byte[] nameBytes = Convert.FromBase64String(resourceName);
    resourceName = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
    Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
    Blob = PayloadDecoder.DecodeWithFallback(97L, resource);
   }
  }

  /// <summary>
  /// Uses the same prefix encoding as CopyBlock. The length counts bytes, not characters.
  /// </summary>
  internal static string GetString(int offset) {
   int length = 0;
   if ((Blob[offset] & 128) == 0) {
    length = Blob[offset];
    offset++;
   } else if ((Blob[offset] & 64) == 0) {
    length = (Blob[offset] & -129) << 8;
    length |= Blob[offset + 1];
    offset += 2;
   } else {
    length = (Blob[offset] & -193) << 24;
    length |= Blob[offset + 1] << 16;
    length |= Blob[offset + 2] << 8;
    length |= Blob[offset + 3];
    offset += 4;
   }
   if (length < 1) {
    return string.Empty;
   }
   // UTF-16 takes two bytes per character, so a 10-byte entry gives 5 characters.
   string text = Encoding.Unicode.GetString(Blob, offset, length);
   // Interning makes repeated reads of one offset return the same string instance.
   return string.Intern(text);
  }
 }

 internal class LicenseDecoder {
  /// <summary>
  /// Reading this at type initialization forces the StringTable resource to load first.
  /// </summary>
  internal static readonly string DefaultText = StringTable.GetString(4435);

  internal static bool TryParseLicense(object licenseData, out int value1, out int value2, out int value3, out ushort field1, out ushort field2, out ushort field3) {
   try {
    // If licenseData is not a byte array, the cast yields null. GetString then throws, and the
    // catch below handles it.
    string encoded = Encoding.Unicode.GetString(licenseData as byte[]);
    string decrypted = Decrypt(encoded, null);
    string[] outerSeparators = new string[BlobReader.ReadInt32(1484)];
    outerSeparators[BlobReader.ReadInt32(1488)] = StringTable.GetString(4315);
    string[] parts = decrypted.Split(outerSeparators, (StringSplitOptions)BlobReader.ReadInt32(1492));
    if (parts.Length != BlobReader.ReadInt32(1496)) {
     throw new Exception();
    }
    // The header is cut from one outer part and the body is taken from another. The three ushort
    // fields are later sliced from the header.
    string header = parts[BlobReader.ReadInt32(1500)].Substring(BlobReader.ReadInt32(1504), BlobReader.ReadInt32(1508));
    string body = parts[BlobReader.ReadInt32(1512)];
    string[] innerSeparators = new string[BlobReader.ReadInt32(1516)];
    innerSeparators[BlobReader.ReadInt32(1520)] = StringTable.GetString(4322);
    parts = body.Split(innerSeparators, (StringSplitOptions)BlobReader.ReadInt32(1524));
    if (parts.Length != BlobReader.ReadInt32(1528)) {
     throw new Exception();
    }
    int end = parts[BlobReader.ReadInt32(1532)].IndexOf((char)BlobReader.ReadInt32(1536));
    if (end < BlobReader.ReadInt32(1540)) {
     throw new Exception();
    }
    string numbers = parts[BlobReader.ReadInt32(1544)].Substring(BlobReader.ReadInt32(1548), end);
    string fieldText1 = header.Substring(BlobReader.ReadInt32(1552), BlobReader.ReadInt32(1556));
    string fieldText2 = header.Substring(BlobReader.ReadInt32(1560), BlobReader.ReadInt32(1564));
    string fieldText3 = header.Substring(BlobReader.ReadInt32(1568), BlobReader.ReadInt32(1572));
    if (!ushort.TryParse(fieldText1, out field1)) {
     throw new Exception();
    }
    if (!ushort.TryParse(fieldText2, out field2)) {
     throw new Exception();
    }
    if (!ushort.TryParse(fieldText3, out field3)) {
     throw new Exception();
    }
    char[] numberSeparators = new char[BlobReader.ReadInt32(1576)];
    numberSeparators[BlobReader.ReadInt32(1580)] = (char)BlobReader.ReadInt32(1584);
    parts = numbers.Split(numberSeparators, (StringSplitOptions)BlobReader.ReadInt32(1588));
    if (parts.Length != BlobReader.ReadInt32(1592)) {
     throw new Exception();
    }
    string valueText1 = parts[BlobReader.ReadInt32(1596)];
    string valueText2 = parts[BlobReader.ReadInt32(1600)];
    string valueText3 = parts[BlobReader.ReadInt32(1604)];
    if (!int.TryParse(valueText1, out value1)) {
     throw new Exception();
    }
    if (!int.TryParse(valueText2, out value2)) {
     throw new Exception();
    }
    if (!int.TryParse(valueText3, out value3)) {
     throw new Exception();
    }
    return BlobReader.ReadInt32(1636) != 0;
   } catch {
    value1 = BlobReader.ReadInt32(1608);
    value2 = BlobReader.ReadInt32(1612);
    value3 = BlobReader.ReadInt32(1616);
    field1 = (ushort)BlobReader.ReadInt32(1620);
    field2 = (ushort)BlobReader.ReadInt32(1624);
    field3 = (ushort)BlobReader.ReadInt32(1628);
    return BlobReader.ReadInt32(1632) != 0;
   }
  }

  private static object CreateAlgorithm(byte[] salt) {
   // The segments array is only usable if the call returns a StringBuilder array; otherwise the
   // `as` cast gives null and the next line throws.
   StringBuilder[] segments = new c95939dcf862ce948b42a7519fcaa2119().cc4fdc4c3bca388cb01ef47d7d4de5f8d(IntPtr.Zero, cd1b295e58e1cb6c83bc56f921d087212.c45e9a3d2aca437915def4fde055c815f) as StringBuilder[];
   segments[BlobReader.ReadInt32(1640)].Append(c95939dcf862ce948b42a7519fcaa2119.cacf75c842aee52d911ae8cc55792ae82);
   segments[BlobReader.ReadInt32(1644)].Insert(BlobReader.ReadInt32(1648), (char)BlobReader.ReadInt32(1652));
   DeriveBytes keySource;
   byte[] iv;
   AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
   // The reordered array replaces the original, and one of its segments becomes the password.
   segments = new LicenseKeyCodec().RearrangeSegments(segments) as StringBuilder[];
   // With no salt, the key comes from PasswordDeriveBytes and the IV from a fixed ASCII string.
   // With a salt, both key and IV come from Rfc2898DeriveBytes.
   if (salt == null) {
    keySource = new PasswordDeriveBytes(segments[BlobReader.ReadInt32(1656)].ToString(), (byte[])null);
    iv = Encoding.ASCII.GetBytes(StringTable.GetString(4331));
   } else {
    keySource = new Rfc2898DeriveBytes(segments[BlobReader.ReadInt32(1660)].ToString(), salt);
    // The IV is drawn before the key, so the key bytes continue the same derived stream; swapping
    // the two calls changes both values.
    iv = keySource.GetBytes(aes.BlockSize / BlobReader.ReadInt32(1664));
   }
   aes.Key = keySource.GetBytes(aes.KeySize / BlobReader.ReadInt32(1668));
   aes.IV = iv;
   // The key source is disposed only after the key bytes have been taken.
   keySource.Dispose();
   return aes;
  }

  private static string Decrypt(string encoded, byte[] salt) {
   byte[] data;
   try {
    data = Convert.FromBase64String(encoded);
   } catch {
    // Bad Base64 is rethrown with a table message. TryParseLicense's catch still swallows it.
    throw new Exception(StringTable.GetString(4364));
   }
   string result;
   AesCryptoServiceProvider aes = CreateAlgorithm(salt) as AesCryptoServiceProvider;
   ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
   using (MemoryStream input = new MemoryStream(data)) {
    using (CryptoStream cryptoStream = new CryptoStream(input, decryptor, (CryptoStreamMode)BlobReader.ReadInt32(1672))) {
     // The buffer is sized to the ciphertext, which is at least as long as the plaintext.
     byte[] buffer = new byte[data.Length];
     int read = cryptoStream.Read(buffer, BlobReader.ReadInt32(1676), buffer.Length);
     // Only the bytes reported by that single Read call are decoded as UTF-8.
     result = Encoding.UTF8.GetString(buffer, BlobReader.ReadInt32(1680), read);
    }
   }
   decryptor.Dispose();
   aes.Dispose();
   return result;
  }
 }
}
