using Branovia.PotatoBaron.Library.Data;
using SimpleSQL;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Common
{
    /// <summary>
    /// Hands the players, the local save and the online services to every script through static
    /// members, set up in Awake over the SimpleSQLManager on the same object.
    /// </summary>
    public class StaticContainer : MonoBehaviour
    {
        public static MusicPlayer MusicPlayer { get; private set; }
        public static SoundPlayer SoundPlayer { get; private set; }
        public static DataHelper DataHelper { get; private set; }
        public static ServicesHelper ServicesHelper { get; private set; }

        private IDataContainer _dataContainer;

        private void Awake()
        {
            _dataContainer = new SqliteDataContainer(GetComponent<SimpleSQLManager>());
            DataHelper = new DataHelper(_dataContainer);
            ServicesHelper = new ServicesHelper();
            MusicPlayer = GetComponentInChildren<MusicPlayer>();
            SoundPlayer = GetComponentInChildren<SoundPlayer>();
        }

        private void Start()
        {
            ServicesHelper.SignIn(OnSignInChanged);
        }

        protected virtual void OnSignInChanged(bool signed)
        {
            Debug.Log($"[StaticContainer] OnSignInChanged : signed={signed}");
        }

        private void OnApplicationPause(bool paused)
        {
            // The app may be killed while paused, so pending writes are flushed now.
            if (paused)
            {
                _dataContainer.OnPause();
            }
        }

        private void OnDestroy()
        {
            _dataContainer.OnDestroy();
        }
    }
}
