using System;
using System.Security.Cryptography;
using System.Text;
using SimpleSQL;

namespace Branovia.PotatoBaron.Library.Data
{
    /// <summary>
    /// A saved text under its name, with a digest of name and value made whenever Value is set.
    /// </summary>
    public class HashedString
    {
        private string _value;

        [PrimaryKey]
        public string PrefName { get; set; }

        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                Hash = MakeHash(PrefName, value);
            }
        }

        public string Hash { get; set; }

        public HashedString()
        {
        }

        public HashedString(string prefName)
        {
            PrefName = prefName;
            Value = string.Empty;
        }

        /// <summary>
        /// Keeps the hash it is given, so a loaded value can still be checked against it.
        /// </summary>
        public HashedString(string prefName, string value, string hash)
        {
            PrefName = prefName;
            Value = value;
            Hash = hash;
        }

        internal static string MakeHash(string prefName, string value)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes($"{prefName}={value}")));
        }
    }
}
