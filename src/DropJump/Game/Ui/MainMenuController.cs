using UnityEngine;
using UnityEngine.UI;

namespace Branovia.DropJump.Game.Ui
{
    /// <summary>
    /// The menu shown at startup and after a game; Play starts a new game.
    /// </summary>
    public class MainMenuController : MonoBehaviour
    {
        [SerializeField]
        private Button _playButton;

        private void Start()
        {
            _playButton.onClick.AddListener(OnPlayClicked);
        }

        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }

        private void OnPlayClicked()
        {
            SetVisible(false);
            FindObjectOfType<AppController>().StartGame();
        }
    }
}
