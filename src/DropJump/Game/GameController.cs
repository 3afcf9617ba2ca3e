/*
 * Runs a round: resets the camera, stack and person, starts block generation, and turns stack and
 * crash events into score, camera moves and menu changes. OnStackUp and OnBroke, subscribed in
 * Start, drive it. SetPaused passes the flag to all three parts and freezes time.
 */
using Branovia.DropJump.Game.Ui;
using Branovia.PotatoBaron.Library.Common;
using Branovia.PotatoBaron.Library.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Branovia.DropJump.Game
{
	public class GameController : MonoBehaviour
	{
		[SerializeField]
		private CameraController _cameraController;
		[SerializeField]
		private StackController _stackController;
		[SerializeField]
		private PersonController _personController;

		[SerializeField]
		private GameMenuController _gameMenuController;
		[SerializeField]
		private PauseMenuController _pauseMenuController;
		[SerializeField]
		private ResultMenuController _resultMenuController;

		private HashedLong _score;
		private HashedLong _highAccuracyStacks;
		private bool _paused;

		public void Setup(IList<Sprite> blockSprites)
		{
			_stackController.Setup(blockSprites);
		}

		private void Start()
		{
			_stackController.OnStackUp += OnStackUp;
			_personController.OnBroke += OnPersonBroken;
		}

		public void ResetGame()
		{
			_cameraController.ResetController();
			_stackController.ResetController();
			_personController.ResetController();

			_score = new HashedLong("score");
			_highAccuracyStacks = new HashedLong("multiplier");
		}

		public void StartNewGame()
		{
			// ResetGame creates fresh score counters before any OnStackUp can use them.
			ResetGame();
			_stackController.StartStack();
			_personController.OnGameStart();
			_gameMenuController.SetScore(0);
			_gameMenuController.SetVisible(true);
		}

		public void StopGame()
		{
			_stackController.StopStack();
		}

		public void SetPaused(bool paused)
		{
			_paused = paused;
			// A time scale of 0 also stops frame deltas and scaled waits such as the stack's
			// WaitForSeconds.
			Time.timeScale = paused ? 0 : 1;
			_cameraController.SetPaused(paused);
			_stackController.SetPaused(paused);
			_personController.SetPaused(paused);

			if (paused)
			{
				_pauseMenuController.SetScore(_score.Value);
			}
			else
			{
				_gameMenuController.SetVisible(true);
			}
			_pauseMenuController.SetVisible(paused);
		}

		private void OnStackUp(Block block, bool highAccuracy)
		{
			// A run of accurate blocks adds 1 more each time: plain, accurate, accurate, plain add
			// 1, 2, 3, 1, for 7 in all.
			if (highAccuracy)
			{
				_highAccuracyStacks.Value++;
			}
			else
			{
				_highAccuracyStacks.Value = 1;
			}

			_score.Value += _highAccuracyStacks.Value;
			_gameMenuController.SetScore(_score.Value);

			// The camera rises to the block's top height above the floor top.
			_cameraController.MoveCamera(_stackController.GetBlockElevation(block), 8);

			Debug.Log($"[GameController] OnStackUp : score={_score.Value}");
		}

		private void OnPersonBroken()
		{
			Debug.Log($"[GameController] OnPersonBroken : score={_score.Value}");

			// Stopping the stack first means any later block stops give no score.
			StopGame();

			GameStats.SetHighscoreIfNeeded(_score.Value);
			StaticContainer.ServicesHelper.SendScore("stacks", _score.Value);
			_gameMenuController.SetVisible(false);
			_resultMenuController.SetVisible(true);
			_resultMenuController.SetScore(_score.Value);
		}
	}
}
