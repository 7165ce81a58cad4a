// Stand-in for the supplier's Lion.DataServices.Security library: a one-way hash of the credentials,
// used by the component and the stand-in web service alike.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Lion.DataServices.Security
{
    public static class CredentialHash
    {
        /// <summary>
        /// SHA-256 of the UTF-8 text, as lower-case hex.
        /// </summary>
        public static string GetHash(string a_Text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(a_Text))).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
