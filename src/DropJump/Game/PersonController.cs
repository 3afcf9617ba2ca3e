/*
 * Controls the player character: it jumps on request, tells a landing from a crash on each block
 * touch, and plays the matching Spine animations and sounds. PersonTrigger reports touches to
 * OnCollide. A landing stops the block; a side hit releases the rigidbody constraints and raises
 * OnBroke. ResetController restores the start pose and the locked constraints before each round.
 */
using Branovia.PotatoBaron.Library.Common;
using Spine.Unity;
using UnityEngine;

namespace Branovia.DropJump.Game
{
	[RequireComponent(typeof(Rigidbody2D))]
	public class PersonController : MonoBehaviour
	{
		private const string HelpPref = "help_";

		/// <summary>
		/// Tolerance in world units: a block whose top is more than this above the person's bottom
		/// counts as a crash. It also serves as the animation mix duration.
		/// </summary>
		private const float CollideLimit = 0.05f;
		private const string IdleAnimName = "idle";
		private const string JumpAnimName = "jump";

		[SerializeField]
		private GameObject _help;

		[SerializeField]
		private PersonTrigger _trigger;
		[SerializeField]
		private BoxCollider2D _collider;

		[SerializeField]
		private SkeletonAnimation _animation;

		private Rigidbody2D _rigidbody;

		private Vector3 _initPosition;
		private Vector3 _initRotation;

		private bool _paused;

		public event PersonBrokeHandler OnBroke;
		public delegate void PersonBrokeHandler();

		public float TopOffset => _collider.offset.y + _collider.size.y / 2.0f;
		public float Top => transform.position.y + TopOffset;

		public float BotOffset => _collider.offset.y - _collider.size.y / 2.0f;
		public float Bot => transform.position.y + BotOffset;

		private void Awake()
		{
			_rigidbody = GetComponent<Rigidbody2D>();

			_trigger.OnCollide += OnCollide;

			_initPosition = transform.position;
			_initRotation = transform.eulerAngles;
		}

		private void Start()
		{
			// The jump plays at 1.4x speed and idle at normal speed.
			_animation.state.Start += entry =>
			{
				if (entry.Animation.name == IdleAnimName)
				{
					_animation.state.TimeScale = 1.0f;
				}
				else if (entry.Animation.name == JumpAnimName)
				{
					_animation.state.TimeScale = 1.4f;
				}
			};
		}

		public void OnGameStart()
		{
			// The tip shows until 3 jumps have been made while it was visible; TryJump counts
			// them.
			_help.gameObject.SetActive(StaticContainer.DataHelper.GetLong(HelpPref) < 3);
		}

		public void ResetController()
		{
			// Разморозить физику перед сбросом состояния
			_rigidbody.constraints = RigidbodyConstraints2D.None;
			_rigidbody.velocity = Vector3.zero;

			transform.position = _initPosition;
			transform.eulerAngles = _initRotation;

			// X is frozen, so the person moves only vertically.
			_rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX;

			_animation.state.Data.defaultMix = CollideLimit;
			_animation.state.SetAnimation(0, IdleAnimName, false);
		}

		public void SetPaused(bool paused)
		{
			_paused = paused;
		}

		public void TryJump()
		{
			// Jumps only when vertical speed is near zero, as when standing, with an upward
			// impulse of 12.
			if (Mathf.Abs(_rigidbody.velocity.y) < 1e-05f)
			{
				_rigidbody.AddForce(new Vector3(0, 12, 0), ForceMode2D.Impulse);
				_animation.state.SetAnimation(0, JumpAnimName, false);
				// Idle is queued to loop after the jump animation.
				_animation.state.AddAnimation(0, IdleAnimName, true, -0.1f);

				if (_help.gameObject.activeSelf)
				{
					StaticContainer.DataHelper.AppendLong(HelpPref, 1);
					_help.gameObject.SetActive(false);
				}

				StaticContainer.SoundPlayer.PlaySound(JumpAnimName, 0.05f);
			}
		}

		public void OnCollide(Collider2D otherCollider)
		{
			var block = otherCollider.GetComponent<Block>();
			if (block != null)
			{
				Debug.Log($"[Person] OnCollide : bt={block.Top}; pb={Bot}");

				// Example: block top 1.2 and person bottom 1.0 give 1.2 > 1.05, a crash; a top of
				// 1.03 counts as a landing.
				if (block.Top > Bot + CollideLimit)
				{
					// The constraints are off only after a crash, until the next reset, so a run ends once.
					if (_rigidbody.constraints == RigidbodyConstraints2D.None)
					{
						return;
					}

					Debug.Log($"[Person] OnCollide : loose ");

					_rigidbody.constraints = RigidbodyConstraints2D.None;

					_animation.state.SetAnimation(0, JumpAnimName, false);
					_animation.state.AddAnimation(0, IdleAnimName, true, -0.1f);
					StaticContainer.SoundPlayer.PlaySound("crash", 1f);

					OnBroke();
				}
				else
				{
					StaticContainer.SoundPlayer.PlaySound("landing", 1f);
					// Stop ends the slide, and its OnStop leads to scoring.
					block.Stop();
				}
			}
		}
	}
}
