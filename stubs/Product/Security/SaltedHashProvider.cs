// Stand-in for ValreNex.Security.Cryptography.Hash.SaltedHashProvider of the product's
// cryptography library, which is not available. Only the members 006 IoneUserData uses.
// Real salted hashing with System.Security.Cryptography: PBKDF2 (HMAC-SHA256) over the password,
// a random salt kept at the front of the returned bytes, and the purpose mixed into the salt as
// extra entropy. Passphrases made by the product's own library do not validate here.
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace ValreNex.Security.Cryptography.Hash
{
    public static class SaltedHashProvider
    {
        private const int SaltLength = 16;
        private const int HashLength = 32;
        private const int Iterations = 10000;

        /// <summary>Returns salt followed by the hash of the password for the given purpose.</summary>
        public static byte[] GenerateEncryptedPassphrase(SecureString password, string purpose)
        {
            var salt = new byte[SaltLength];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            byte[] hash = ComputeHash(password, salt, purpose);
            var passphrase = new byte[SaltLength + HashLength];
            Buffer.BlockCopy(salt, 0, passphrase, 0, SaltLength);
            Buffer.BlockCopy(hash, 0, passphrase, SaltLength, HashLength);
            return passphrase;
        }

        /// <summary>True when the password hashes, with the stored salt and the purpose, to the stored hash.</summary>
        public static bool DecryptAndValidate(SecureString password, byte[] storedPassphrase, string purpose)
        {
            if (storedPassphrase == null || storedPassphrase.Length != SaltLength + HashLength)
            {
                return false;
            }

            var salt = new byte[SaltLength];
            Buffer.BlockCopy(storedPassphrase, 0, salt, 0, SaltLength);
            byte[] hash = ComputeHash(password, salt, purpose);

            int difference = 0;
            for (int i = 0; i < HashLength; i++)
            {
                difference |= hash[i] ^ storedPassphrase[SaltLength + i];
            }
            return difference == 0;
        }

        private static byte[] ComputeHash(SecureString password, byte[] salt, string purpose)
        {
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            byte[] purposeBytes = Encoding.UTF8.GetBytes(purpose ?? string.Empty);
            var saltAndPurpose = new byte[salt.Length + purposeBytes.Length];
            Buffer.BlockCopy(salt, 0, saltAndPurpose, 0, salt.Length);
            Buffer.BlockCopy(purposeBytes, 0, saltAndPurpose, salt.Length, purposeBytes.Length);

            byte[] passwordBytes = GetBytes(password);
            try
            {
                using (var pbkdf2 = new Rfc2898DeriveBytes(passwordBytes, saltAndPurpose, Iterations, HashAlgorithmName.SHA256))
                {
                    return pbkdf2.GetBytes(HashLength);
                }
            }
            finally
            {
                Array.Clear(passwordBytes, 0, passwordBytes.Length);
            }
        }

        private static byte[] GetBytes(SecureString password)
        {
            IntPtr pointer = IntPtr.Zero;
            var chars = new char[password.Length];
            try
            {
                pointer = Marshal.SecureStringToGlobalAllocUnicode(password);
                Marshal.Copy(pointer, chars, 0, chars.Length);
                return Encoding.UTF8.GetBytes(chars);
            }
            finally
            {
                Array.Clear(chars, 0, chars.Length);
                if (pointer != IntPtr.Zero)
                {
                    Marshal.ZeroFreeGlobalAllocUnicode(pointer);
                }
            }
        }
    }
}
