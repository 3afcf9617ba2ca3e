/*
 * Holds the skins set in the inspector; Skins returns a new read-only copy on each access.
 */
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Branovia.DropJump.Game
{
	public class SkinsContainer : MonoBehaviour
	{
		[SerializeField]
		private Skin[] _skins;

		public ReadOnlyCollection<Skin> Skins => _skins.ToList().AsReadOnly();
	}
}
