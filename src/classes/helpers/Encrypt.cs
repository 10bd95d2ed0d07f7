/*
 * Hashes and checks passwords. HashPassword writes new salted PBKDF2 strings, VerifyPassword
 * accepts either those or plain unsalted SHA-256 hex, and GetSHA256 produces that plain form.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ZenneLix.classes.helpers
{
    class Encrypt
    {
        /// <summary>
        /// Returns 64 lowercase hex characters, two per hash byte; the ASCII encoder turns
        /// characters outside ASCII into question marks before hashing.
        /// </summary>
        public static string GetSHA256(string str)
        {
            SHA256 sha = SHA256.Create();
            ASCIIEncoding encoding = new ASCIIEncoding();

            StringBuilder sb = new StringBuilder();

            byte[] hash = sha.ComputeHash(encoding.GetBytes(str));

            for (int i=0;i<hash.Length;i++)
            {
                sb.AppendFormat("{0:x2}",hash[i]);
            }
            return sb.ToString();
        }

        private const int Iterations = 100000;

        /// <summary>
        /// The form a password is stored in: "pbkdf2$iterations$salt$hash", a PBKDF2-SHA256 hash of
        /// the password's UTF-8 bytes under a random salt of its own, both in Base64.
        /// </summary>
        public static string HashPassword(string password)
        {
            // A fresh 16-byte salt per call means the same password hashes differently each time.
            byte[] salt = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            return "pbkdf2$" + Iterations + "$" + Convert.ToBase64String(salt) + "$" + Convert.ToBase64String(Pbkdf2(password, salt, Iterations));
        }

        /// <summary>
        /// Whether a password matches a stored one: a HashPassword form, or the plain GetSHA256 of
        /// an account whose password was set before, which keeps it until it is changed.
        /// </summary>
        public static bool VerifyPassword(string password, string stored)
        {
            string[] parts = stored.Split('$');
            // Any string that does not split into exactly four parts headed pbkdf2 is treated as
            // the plain hex form.
            if (parts.Length != 4 || parts[0] != "pbkdf2")
            {
                return stored == GetSHA256(password);
            }
            // Uses the iteration count and salt stored with the hash, so hashes made under another
            // Iterations value still verify; malformed numbers or Base64 throw.
            return parts[3] == Convert.ToBase64String(Pbkdf2(password, Convert.FromBase64String(parts[2]), int.Parse(parts[1])));
        }

        private static byte[] Pbkdf2(string password, byte[] salt, int iterations)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(password, salt, iterations, HashAlgorithmName.SHA256))
            {
                // 32 bytes matches the SHA-256 output size.
                return kdf.GetBytes(32);
            }
        }
    }
}
