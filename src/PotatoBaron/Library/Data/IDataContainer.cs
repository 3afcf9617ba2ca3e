namespace Branovia.PotatoBaron.Library.Data
{
    /// <summary>
    /// Local save of hashed numbers and texts, one row per name.
    /// </summary>
    public interface IDataContainer
    {
        HashedLong GetLong(string name);
        void Save(HashedLong hashedLong);
        HashedLong[] GetLongs();
        HashedString GetString(string name);
        void Save(HashedString hashedString);
        HashedString[] GetStrings();
        void Reset();
        void OnDestroy();
        void OnPause();
    }
}
