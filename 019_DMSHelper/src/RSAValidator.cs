using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EngInIT.RSAHelper
{
    /// <summary>
    /// Verifies RSA signatures (PKCS#1 v1.5 over SHA-256) with a public key given as text: PEM
    /// ("PUBLIC KEY" or "RSA PUBLIC KEY") or the framework's XML form.
    /// </summary>
    public static class RSAValidator
    {
        /// <summary>
        /// False when there is no key, the key cannot be read, or the signature does not match.
        /// </summary>
        public static bool VerifySignature(string publicKeyContent, byte[] signature, byte[] data)
        {
            if (string.IsNullOrWhiteSpace(publicKeyContent) || signature == null || data == null)
                return false;
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    if (publicKeyContent.TrimStart().StartsWith("<"))
                        rsa.FromXmlString(publicKeyContent);
                    else
                        rsa.ImportParameters(ReadPem(publicKeyContent));
                    return rsa.VerifyData(data, CryptoConfig.MapNameToOID("SHA256"), signature);
                }
            }
            catch (CryptographicException)
            {
                return false;
            }
            catch (InvalidDataException)
            {
                return false;
            }
        }

        private static RSAParameters ReadPem(string pem)
        {
            var body = new StringBuilder();
            foreach (var line in pem.Split('\n'))
            {
                if (!line.StartsWith("-----"))
                    body.Append(line.Trim());
            }
            var der = Convert.FromBase64String(body.ToString());
            var offset = 0;
            ReadHeader(der, ref offset, 0x30);
            // SubjectPublicKeyInfo: SEQUENCE { SEQUENCE { algorithm }, BIT STRING { RSAPublicKey } };
            // a bare RSAPublicKey starts directly with the modulus.
            if (der[offset] == 0x30)
            {
                var algorithmLength = ReadHeader(der, ref offset, 0x30);
                offset += algorithmLength;
                ReadHeader(der, ref offset, 0x03);
                offset++; // unused bits
                ReadHeader(der, ref offset, 0x30);
            }
            return new RSAParameters { Modulus = ReadInteger(der, ref offset), Exponent = ReadInteger(der, ref offset) };
        }

        private static byte[] ReadInteger(byte[] der, ref int offset)
        {
            var length = ReadHeader(der, ref offset, 0x02);
            var start = offset;
            offset += length;
            while (length > 1 && der[start] == 0)
            {
                start++;
                length--;
            }
            var value = new byte[length];
            Buffer.BlockCopy(der, start, value, 0, length);
            return value;
        }

        private static int ReadHeader(byte[] der, ref int offset, byte tag)
        {
            if (offset >= der.Length || der[offset++] != tag)
                throw new InvalidDataException("Unexpected key structure.");
            int length = der[offset++];
            if (length > 0x80)
            {
                var count = length - 0x80;
                length = 0;
                for (int i = 0; i < count; i++)
                    length = (length << 8) | der[offset++];
            }
            return length;
        }
    }
}
