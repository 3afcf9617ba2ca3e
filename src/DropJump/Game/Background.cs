/*
 * Stacks the child sprite tiles vertically and moves them on every camera move, so the strip
 * scrolls at a fraction of the camera speed and wraps without end. Setup chooses the sprites and
 * the parallax, and the camera's OnPositionChanged event drives the repositioning.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Branovia.DropJump.Game
{
	public class Background : MonoBehaviour
	{
		[SerializeField]
		private CameraController _cameraController;

		private float _parallax;

		private List<Transform> _activeSpriteTransforms = new List<Transform>();
		private List<SpriteRenderer> _spriteRenderers;
		private float _itemHeight;
		private float _fullHeight;

		private float _z;

		private void Awake()
		{
			_spriteRenderers = GetComponentsInChildren<SpriteRenderer>().ToList();
			// Every tile keeps the z of the first child.
			_z = _spriteRenderers[0].transform.position.z;
			_cameraController.OnPositionChanged += OnCameraPositionChanged;
		}

		public void Setup(IList<Sprite> sprites, float parallax)
		{
			_parallax = parallax;
			foreach (var spr in _spriteRenderers)
			{
				spr.gameObject.SetActive(false);
			}
			_activeSpriteTransforms.Clear();

			// Only as many tiles as there are both children and sprites are shown, and at least
			// one is needed because the tile height is read from the first.
			for (var i = 0; i < _spriteRenderers.Count && i < sprites.Count; i++)
			{
				if (useGUILayout)
				{
					_spriteRenderers[i].sprite = sprites[i];
					_spriteRenderers[i].gameObject.SetActive(true);
					_activeSpriteTransforms.Add(_spriteRenderers[i].transform);
				}
			}

			_itemHeight = _activeSpriteTransforms[0].GetComponent<SpriteRenderer>().bounds.size.y;
			_fullHeight = _itemHeight * _activeSpriteTransforms.Count;
			OnCameraPositionChanged(_cameraController.CurrY);
		}

		public void OnCameraPositionChanged(float cameraY)
		{
			// cameraY*(1-parallax) keeps the layer moving with the camera, so it seems to scroll
			// at parallax times the camera speed; passed counts whole tiles scrolled, and each
			// passed tile jumps up one full strip. Example: 3 tiles of height 2 (full 6), parallax
			// 1, cameraY 5: passed is 2, so tile 2 sits at 4 and tiles 0 and 1 move up to 6 and 8.
			// The last two terms put tile 0's bottom at the view's lower edge when cameraY is 0.
			int passed = (int)(cameraY * _parallax / _itemHeight);

			for (var i = 0; i < _activeSpriteTransforms.Count; i++)
			{
				_activeSpriteTransforms[i].position = new Vector3
				(
					0,
					cameraY * (1.0f - _parallax) + (passed / _activeSpriteTransforms.Count + (i < passed % _activeSpriteTransforms.Count ? 1 : 0)) * _fullHeight + _itemHeight * i - _cameraController.GetComponent<Camera>().orthographicSize + _itemHeight * 0.5f,
					_z
				);
			}
		}
	}
}
