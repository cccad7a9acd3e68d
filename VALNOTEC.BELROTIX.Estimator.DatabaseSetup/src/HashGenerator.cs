/*
 * Hashes a string with a salt using SHA-256 and returns a 32-byte digest.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class HashGenerator
    {
        public byte[] ComputeHash(string input, byte[] salt)
        {
            if (salt == null) { throw new ArgumentNullException(nameof(salt)); }

            // A null input throws from GetBytes, and an empty input hashes the salt alone.
            var bytes = Encoding.UTF8.GetBytes(input);

            //Here's where we combine the password and salt bytes
            var messageToHash = new byte[bytes.Length + salt.Length];

            // For input "ab" and a 16-byte salt the buffer is 18 bytes: the 2 text bytes, then the
            // salt.
            for (var i = 0; i < bytes.Length; i++)
            {
                //message first
                messageToHash[i] = bytes[i];
            }

            for (var i = 0; i < salt.Length; i++)
            {
                //salt second
                messageToHash[bytes.Length + i] = salt[i];
            }

            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(messageToHash);
            }
        }
    }
}
