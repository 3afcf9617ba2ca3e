/*
 * Passes each trigger entry on its collider to OnCollide subscribers; PersonController subscribes
 * in Awake and does the landing or crash check.
 */
using UnityEngine;

namespace Branovia.DropJump.Game
{
	[RequireComponent(typeof(Collider2D))]
	public class PersonTrigger : MonoBehaviour
	{
		public event PersonTriggerHandler OnCollide;

		public delegate void PersonTriggerHandler(Collider2D collider);

		private void OnTriggerEnter2D(Collider2D other)
		{
			Debug.Log("[PersonTrigger] OnTriggerEnter2D : ");
			OnCollide(other);
		}
	}
}
