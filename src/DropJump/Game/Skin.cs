/*
 * Serialized sprite sets for one visual theme: near and far background tiles and block sprites.
 * Each property builds a new read-only list from its array on every access. An empty near set
 * makes AppController hide the near layer.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Branovia.DropJump.Game
{
	[Serializable]
	public class Skin
	{
		[SerializeField, Header("Fast Background")]
		private Sprite[] _nearBacks;

		[SerializeField, Header("Slow Background")]
		private Sprite[] _farBacks;

		[SerializeField, Header("Blocks")]
		private Sprite[] _blocks;

		public ReadOnlyCollection<Sprite> NearBacks => _nearBacks.ToList().AsReadOnly();
		public ReadOnlyCollection<Sprite> FarBacks => _farBacks.ToList().AsReadOnly();
		public ReadOnlyCollection<Sprite> Blocks => _blocks.ToList().AsReadOnly();
	}
}
