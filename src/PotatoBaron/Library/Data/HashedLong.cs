using SimpleSQL;

namespace Branovia.PotatoBaron.Library.Data
{
    /// <summary>
    /// A saved number under its name, with a digest of name and value made whenever Value is set.
    /// </summary>
    public class HashedLong
    {
        private long _value;

        [PrimaryKey]
        public string PrefName { get; set; }

        public long Value
        {
            get => _value;
            set
            {
                _value = value;
                Hash = HashedString.MakeHash(PrefName, value.ToString());
            }
        }

        public string Hash { get; set; }

        public HashedLong()
        {
        }

        public HashedLong(string prefName)
        {
            PrefName = prefName;
            Value = 0;
        }

        /// <summary>
        /// Keeps the hash it is given, so a loaded value can still be checked against it.
        /// </summary>
        public HashedLong(string prefName, long value, string hash)
        {
            PrefName = prefName;
            Value = value;
            Hash = hash;
        }
    }
}
