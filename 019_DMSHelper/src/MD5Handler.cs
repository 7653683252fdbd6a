using System;
using System.Security.Cryptography;
using System.Text;

namespace DMSHelper
{
    /// <summary>
    /// Hashes use ASCII encoding, so characters outside ASCII all become '?' and different inputs
    /// can share a hash.
    /// </summary>
    public static class MD5Handler
    {
        /// <summary>
        /// Get the hash of the input
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string GetMD5Hash(
            string input)
        {
            // Create a new instance of the MD5CryptoServiceProvider object.
            MD5 md5Hasher = MD5.Create();
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hasher.ComputeHash(Encoding.ASCII.GetBytes(input));
            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();
            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "X2" gives two upper-case hex digits per byte, so the result is always 32
                // characters, for example 0x0A becomes "0A".
                sBuilder.Append(data[i].ToString("X2"));
            }
            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// Get the hash of the input
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte[] GetRawMD5Hash(
            string input)
        {
            // Create a new instance of the MD5CryptoServiceProvider object.
            MD5 md5Hasher = MD5.Create();
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hasher.ComputeHash(Encoding.ASCII.GetBytes(input));

            return data;
        }
    }
}
