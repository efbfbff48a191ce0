/*
 * Gives reversible XOR transforms and MD5 hex digests through one lazily created shared instance.
 * Strings are turned into UTF-16 bytes, XORed byte by byte against a repeating key and carried as
 * Base64, so EncodeXor and DecodeXor undo each other. Integers and characters are XORed with one
 * fixed int key, so applying the same call twice restores the input. Both Md5Sum overloads hash
 * their input to 32 lowercase hex characters, which can optionally be wrapped in Base64.
 */
using System;
using System.Text;
using System.IO;
using System.Security;
using System.Security.Cryptography;

namespace evbenia
{
    /// <summary>
    /// Class implements simple encrypt/decrypt functions by data
    /// </summary>
    public class EncryptionHelper
    {
        private static EncryptionHelper _instance;
        private EncryptionHelper() { }

        /// <summary>
        /// xor key for int data
        /// </summary>
        private static int INT_DATA_XOR = 545157;

        /// <summary>
        /// xor key for string data
        /// </summary>
        private readonly static byte[] STR_DATA_XOR = Encoding.Unicode.GetBytes(
            "XOR_KEY_PLACEHOLDER");

        /// <summary>
        /// Singletone property
        /// </summary>
        public static EncryptionHelper Get
        {
            // The instance is created on first use, and every later call returns that same object.
            get
            {
                if (_instance == null)
                    _instance = new EncryptionHelper();
                return _instance;
            }

        }


        public string EncodeXor(string source)
        {
            return Convert.ToBase64String(ProcessXor(Encoding.Unicode.GetBytes(source)));
        }

        public string DecodeXor(string source)
        {
            return Encoding.Unicode.GetString(ProcessXor(Convert.FromBase64String(source)));
        }

        /// <summary>
        /// Encrypt int data
        /// </summary>
        public int ProcessXor(int data)
        {
            // XOR with the same key is its own inverse, so ProcessXor(ProcessXor(x)) == x.
            return data ^ INT_DATA_XOR;
        }

        /// <summary>
        /// Encrypt int data
        /// </summary>
        public double ProcessXor(double data)
        {
            // Convert.ToInt64 rounds to the nearest integer, with ties going to even, so 2.5
            // becomes 2 before the XOR. Only whole values come back unchanged after two calls.
            long intdata = Convert.ToInt64(data);
            return Convert.ToDouble(intdata ^ INT_DATA_XOR);
        }

        public string ProcessXorASCII(string source)
        {
            string result = string.Empty;

            for (int i = 0; i < source.Length; i++)
            {
                // Each UTF-16 code unit is XORed with the int key and turned back into text with
                // ConvertFromUtf32, which can return a surrogate pair, so the result can be longer
                // than the source. The output is the same every time for a given input.
                int code = Convert.ToInt32(source[i]);
                code = code ^ INT_DATA_XOR;
                result += char.ConvertFromUtf32(code);
            }

            return result;
        }

        /// <summary>
        /// Encrypt string data
        /// </summary>
        public byte[] ProcessXor(byte[] source)
        {
            byte[] result = new byte[source.Length];

            // The key repeats: byte i uses key byte i modulo the key length, so a 10-byte input
            // with a 4-byte key uses key bytes 0,1,2,3,0,1,2,3,0,1. Running the same call again
            // decodes the data.
            for (int i = 0; i < source.Length; i++)
            {
                result[i] = (byte)(source[i] ^ STR_DATA_XOR[(i % STR_DATA_XOR.Length)]);
            }

            return result;
        }

        public string Md5Sum(string strToEncrypt, bool isResultBase64 = false)
        {
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                UTF8Encoding ue = new UTF8Encoding();
                byte[] bytes = ue.GetBytes(strToEncrypt);

                // hash bytes
                byte[] hashBytes = md5.ComputeHash(bytes);

                // Convert the hash bytes to a string (base 16)
                string hashString = "";

                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // Each byte becomes two hex digits, so 0x0a gives "0a" after padding.
                    hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
                }

                // Sixteen MD5 bytes already make 32 digits, so this padding leaves the string as
                // it is.
                hashString = hashString.PadLeft(32, '0');

                if (!isResultBase64)
                    return hashString;
                else
                    return Convert.ToBase64String(ue.GetBytes(hashString));
            }
        }

        public string Md5Sum(Stream streamData, bool isResultBase64 = false)
        {
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                // hash bytes
                byte[] hashBytes = md5.ComputeHash(streamData);

                // Convert the hash bytes to a string (base 16)
                string hashString = "";

                for (int i = 0; i < hashBytes.Length; i++)
                {
                    hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
                }

                hashString = hashString.PadLeft(32, '0');


                if (!isResultBase64)
                    return hashString;
                else
                {
                    UTF8Encoding ue = new UTF8Encoding();
                    return Convert.ToBase64String(ue.GetBytes(hashString));
                }
            }
        }

    }
}
