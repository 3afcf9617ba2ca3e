using System.Collections.Generic;

namespace Branovia.PotatoBaron.Library.Data
{
    /// <summary>
    /// Numbers of the local save by name. Values read or written in this run are kept, so a read just
    /// after a write sees it even before the container's queue has run.
    /// </summary>
    public class DataHelper
    {
        private readonly IDataContainer _dataContainer;
        private readonly Dictionary<string, HashedLong> _longs = new Dictionary<string, HashedLong>();

        public DataHelper(IDataContainer dataContainer)
        {
            _dataContainer = dataContainer;
        }

        public long GetLong(string name)
        {
            return GetHashedLong(name).Value;
        }

        public void SetLong(string name, long value)
        {
            var hashedLong = GetHashedLong(name);
            hashedLong.Value = value;
            _dataContainer.Save(hashedLong);
        }

        public void AppendLong(string name, long delta)
        {
            SetLong(name, GetLong(name) + delta);
        }

        private HashedLong GetHashedLong(string name)
        {
            if (!_longs.TryGetValue(name, out var hashedLong))
            {
                hashedLong = _dataContainer.GetLong(name);
                _longs[name] = hashedLong;
            }
            return hashedLong;
        }
    }
}
