/*
 * End-of-game screen that shows the final score and offers exit and restart buttons. Exit hides
 * the screen, resets the game and shows the main menu through AppController. Restart hides the
 * screen and starts a new game. Neither path calls StopGame or SetPaused, as the pause menu's exit
 * does.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.DropJump.Game.Ui
{
    public class ResultMenuController : MonoBehaviour
    {
        [SerializeField]
        private Button _exitButton;

        [SerializeField]
        private Button _restartButton;

        [SerializeField]
        private Text _scoreText;

        private void Start()
        {
            _exitButton.onClick.AddListener(OnExitClicked);
            _restartButton.onClick.AddListener(OnRestartClicked);
        }

        public void SetScore(long score)
        {
            // The score is shown as plain digits, such as "1250" for 1250.
            _scoreText.text = string.Empty + score;
        }

        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }

        private void OnExitClicked()
        {
            SetVisible(false);
            FindObjectOfType<GameController>().ResetGame();
            FindObjectOfType<AppController>().ShowMainMenu(true);
        }

        private void OnRestartClicked()
        {
            SetVisible(false);
            // Restart goes straight into a new game without returning to the main menu.
            FindObjectOfType<GameController>().StartNewGame();
        }
    }
}
