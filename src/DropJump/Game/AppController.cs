/*
 * Boots the app into the main menu and starts each round. StartGame picks a skin and ApplySkin
 * pushes its sprites to the two background layers and the game. The camera then scrolls down from
 * the menu offset, and the game starts only when that move completes. Background music starts
 * once, in Start.
 */
using System;
using Branovia.DropJump.Game.Ui;
using Branovia.PotatoBaron.Library.Common;
using UnityEngine;

namespace Branovia.DropJump.Game
{
	public class AppController : MonoBehaviour
	{
		/// <summary>
		/// Key of the stored count of started games; StartGame reads it before adding 1.
		/// </summary>
		private const string StartCountPref = "start_count_";

		[SerializeField]
		private MainMenuController _mainMenu;
		[SerializeField]
		private GameController _gameController;
		[SerializeField]
		private CameraController _cameraController;
		[SerializeField]
		private SkinsContainer _skinsContainer;

		[SerializeField]
		private Background _nearBack;
		[SerializeField]
		private Background _farBack;

		[SerializeField]
		private float _menuCameraOffset = 6.0f;

		private void Start()
		{
			ShowMainMenu(false);

			StaticContainer.MusicPlayer.PlayMusic("background_music", 0.2f);
		}

		public void ShowMainMenu(bool animated = true)
		{
			_mainMenu.SetVisible(true);
			// Speed is in world units per second; 0 makes the camera jump there at once.
			_cameraController.MoveCamera(_menuCameraOffset, animated ? 8 : 0);
		}

		public void StartGame()
		{
			Debug.Log("[AppController] StartGame : 1");
			var skins = _skinsContainer.Skins;
			// Once the stored count exceeds 1 a random skin is picked; before that the skin at
			// index 3 is always used, so the list needs at least four skins.
			if (StaticContainer.DataHelper.GetLong(StartCountPref) > 1)
			{
				ApplySkin(skins[UnityEngine.Random.Range(0, skins.Count)]);
			}
			else
			{
				ApplySkin(skins[3]);
			}

			StaticContainer.DataHelper.AppendLong(StartCountPref, 1);

			_cameraController.MoveCamera(0, 8, () =>
			{
				_gameController.StartNewGame();
				Debug.Log("[AppController] StartGame : 2");
			});
		}

		public void ApplySkin(Skin skin)
		{
			// With a near layer, the far layer scrolls at 0.1 of the camera speed and the near one
			// at full speed; without it, the far layer scrolls at full speed.
			float parallax;
			
			if (skin.NearBacks.Count > 0)
			{
				_nearBack.gameObject.SetActive(true);
				parallax = 0.1f;
				_nearBack.Setup(skin.NearBacks, 1.0f);
			}
			else
			{
				_nearBack.gameObject.SetActive(false);
				parallax = 1.0f;
			}

			_farBack.Setup(skin.FarBacks, parallax);
			_gameController.Setup(skin.Blocks);
		}
	}
}
