/*
 * A stacking block that slides horizontally between two points at a fixed height. Setup must come
 * before Move, and Update then advances it each frame. Stop, called when the person lands on it,
 * freezes it and raises OnStop at most once.
 */
using Branovia.PotatoBaron.Library.Common;
using UnityEngine;

namespace Branovia.DropJump.Game
{
	[RequireComponent(typeof(Rigidbody2D), typeof(BoxCollider2D))]
	public class Block : MonoBehaviour
	{
		private SpriteRenderer _spriteRenderer;
		private Rigidbody2D _rigidbody;
		private BoxCollider2D _collider;

		private Vector2 _initPosition;
		private Vector2 _destPosition;
		private float _speed;

		private float _progress;
		private bool _active;
		private bool _paused;

		private bool _stopApplied;

		public event StopHandler OnStop;

		/// <summary>
		/// Offsets come from the collider: an offset of 0 and a height of 1 give 0.5 and -0.5.
		/// </summary>
		public float TopOffset => _collider.offset.y + _collider.size.y / 2.0f;
		public float Top => transform.position.y + TopOffset;

		public float BotOffset => _collider.offset.y - _collider.size.y / 2.0f;
		public float Bot => transform.position.y + BotOffset;

		private void Awake()
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
			_rigidbody = GetComponent<Rigidbody2D>();
			_collider = GetComponent<BoxCollider2D>();
		}

		public void Setup(Sprite sprite, Vector2 initPosition, Vector2 destPosition, float speed)
		{
			_spriteRenderer.sprite = sprite;
			_rigidbody.position = initPosition;
			// Y and rotation are frozen, so the block keeps its height while MovePosition slides
			// it.
			_rigidbody.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;

			_initPosition = initPosition;
			_destPosition = destPosition;
			_speed = speed;
		}

		public void SetPaused(bool paused)
		{
			_paused = paused;
		}

		public void Move()
		{
			_active = true;
			StaticContainer.SoundPlayer.PlaySound("flying", 0.2f);
		}

		public void Stop()
		{
			_active = false;
			_rigidbody.Sleep();
			// The guard keeps OnStop to one call even if Stop runs again.
			if (!_stopApplied)
			{
				_stopApplied = true;
				OnStop(this);
			}
		}

		private void Update()
		{
			if (_active && !_paused)
			{
				// Progress is the fraction of the path covered; at speed 0.5 the block crosses in
				// 2 s. Reaching 1 only ends the motion, so OnStop comes solely from Stop.
				_progress = Mathf.Clamp01(_progress + Time.deltaTime * _speed);

				_rigidbody.MovePosition(Vector2.Lerp(_initPosition, _destPosition, _progress));

				if (_progress >= 1.0f)
				{
					_active = false;
				}
			}
		}

		public delegate void StopHandler(Block block);
	}
}
