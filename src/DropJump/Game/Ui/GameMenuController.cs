/*
 * In-game HUD that shows the running score and a pause button. Pressing pause hides this HUD, then
 * asks the GameController found in the scene to pause.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.DropJump.Game.Ui
{
    public class GameMenuController : MonoBehaviour
    {
        [SerializeField]
        private Button _pauseButton;

        [SerializeField]
        private Text _scoreText;

        private void Start()
        {
            _pauseButton.onClick.AddListener(OnPauseClicked);
        }

        public void SetScore(long score)
        {
            // Concatenating with an empty string turns the long into its digits, so 1250 shows as
            // "1250".
            _scoreText.text = string.Empty + score;
        }

        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }

        private void OnPauseClicked()
        {
            SetVisible(false);
            FindObjectOfType<GameController>().SetPaused(true);
        }
    }
}
