using System;
using System.Security.Cryptography;
using System.Text;

namespace Pelrivel
{
    /// <summary>
    /// Protects the API keys stored in config.xml with the machine's data protection key, so the
    /// service account and every user of the same machine can read them. A protected value is
    /// "ENC:" followed by the Base64 of the encrypted UTF-8 text.
    /// </summary>
    public static class ConfigProtector
    {
        private const string PREFIX = "ENC:";

        public static bool IsProtected(string value)
        {
            return value != null && value.StartsWith(PREFIX, StringComparison.Ordinal);
        }

        public static string Protect(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.LocalMachine);
            return PREFIX + Convert.ToBase64String(data);
        }

        /// <summary>
        /// A value that is not protected (empty, or a plain entry not yet migrated) is returned as
        /// it is.
        /// </summary>
        public static string Unprotect(string value)
        {
            if (!IsProtected(value))
                return value ?? "";
            byte[] data = Convert.FromBase64String(value.Substring(PREFIX.Length));
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, null, DataProtectionScope.LocalMachine));
        }

        /// <summary>
        /// Lower-case hex of the SHA-256 of the UTF-8 text: 64 characters.
        /// </summary>
        public static string Sha256Hex(string text)
        {
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                var sb = new StringBuilder(64);
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
