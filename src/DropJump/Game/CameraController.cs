/*
 * Moves the camera vertically to a target, at a set speed or at once, and reports each position
 * through OnPositionChanged, which the backgrounds and the touch area follow. A completion
 * callback runs when the target is reached. Each MoveCamera call replaces the previous target and
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.DropJump.Game
{
	public class CameraController : MonoBehaviour
	{
		private Vector3 _initPosition;
		private Vector3 _currPosition;

		private float _destY;
		private float _speed;
		private bool _moving;
		private bool _paused;

		private MoveCompletedHandler _onMoveCompleted;

		public event PositionChangeHandler OnPositionChanged;
		public float CurrY => _currPosition.y;

		private void Awake()
		{
			_initPosition = transform.position;
			_currPosition = transform.position;
		}

		public void ResetController()
		{
			MoveCamera(_initPosition.y, 0);
		}

		public void SetPaused(bool paused)
		{
			_paused = paused;
		}

		public void MoveCamera(float destY, float speed, MoveCompletedHandler moveCompletedHandler = null)
		{
			_destY = destY;
			_speed = speed;
			_onMoveCompleted = moveCompletedHandler;

			// A speed of 0 or less jumps and runs the callback at once, inside this call.
			if (speed > 0)
			{
				_moving = true;
			}
			else
			{
				_moving = false;
				_currPosition.y = destY;
				UpdatePosition();
				_onMoveCompleted?.Invoke();
			}
		}

		private void Update()
		{
			if (_moving && !_paused)
			{
				// Example: from 0 to 6 at 8 units per second takes 0.75 s; clamping lands exactly
				// on the target, so the equality test below succeeds.
				if (_destY > _currPosition.y)
				{
					_currPosition.y = Mathf.Min(_currPosition.y + _speed * Time.deltaTime, _destY);
				}
				else
				{
					_currPosition.y = Mathf.Max(_currPosition.y - _speed * Time.deltaTime, _destY);
				}
				UpdatePosition();

				if (_currPosition.y == _destY)
				{
					_moving = false;
					_onMoveCompleted?.Invoke();
				}
			}
		}

		private void UpdatePosition()
		{
			transform.position = _currPosition;
			OnPositionChanged?.Invoke(_currPosition.y);
		}

		public delegate void MoveCompletedHandler();
		public delegate void PositionChangeHandler(float cameraY);
	}
}
