/*
 * Pause overlay with a score label and exit and resume buttons. Resume hides the overlay and
 * unpauses the game. Exit hides the overlay, then in order stops and resets the game, shows the
 * main menu through AppController, clears the paused flag and hides the in-game HUD. Each
 * controller is looked up in the scene again on every call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.DropJump.Game.Ui
{
    public class PauseMenuController : MonoBehaviour
    {
        [SerializeField]
        private Button _exitButton;

        [SerializeField]
        private Button _resumeButton;

        [SerializeField]
        private Text _scoreText;

        private void Start()
        {
            _exitButton.onClick.AddListener(OnExitClicked);
            _resumeButton.onClick.AddListener(OnResumeClicked);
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
            FindObjectOfType<GameController>().StopGame();
            FindObjectOfType<GameController>().ResetGame();
            FindObjectOfType<AppController>().ShowMainMenu(true);
            // Exit leaves the pause state without going through resume, so the paused flag is
            // cleared here as well.
            FindObjectOfType<GameController>().SetPaused(false);
            FindObjectOfType<GameMenuController>().SetVisible(false);
        }

        private void OnResumeClicked()
        {
            SetVisible(false);
            FindObjectOfType<GameController>().SetPaused(false);
        }
    }
}
