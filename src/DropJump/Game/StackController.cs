/*
 * Spawns blocks that slide in from either side, stacks each on the last, and reports each stop
 * with an accuracy flag. A coroutine started by StartStack spawns blocks until StopStack.
 * Block.Stop raises OnStop, which OnBlockStopped turns into OnStackUp and a faster pace.
 * ResetController destroys all blocks and resets the speed.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.PotatoBaron.Library.Utils;
using UnityEngine;

namespace Branovia.DropJump.Game
{
	public class StackController : MonoBehaviour
	{
		/// <summary>
		/// Largest x distance in world units between consecutive stopped blocks that still counts
		/// as accurate; the same value is added to the speed after each block.
		/// </summary>
		private const float HighAccuracyThreshold = 0.01f;

		[SerializeField]
		private GameObject _blockPrefab;

		[SerializeField]
		private SpriteRenderer[] _floors;
		[SerializeField]
		private float _floorTop;

		private IList<Sprite> _blockSprites;

		private readonly List<Block> _stackBlocks = new List<Block>();
		private Vector2 _lastBlockPosition;
		private bool _active;
		private bool _paused;
		private float _speedMultiplier;

		public event StackUpHandler OnStackUp;
		
		public delegate void StackUpHandler(Block block, bool highAccuracy);

		public void Setup(IList<Sprite> blockSprites)
		{
			_blockSprites = blockSprites;
			foreach (var floor in _floors)
			{
				// Each floor gets a random block sprite from the current skin.
				floor.sprite = _blockSprites[Random.Range(0, _blockSprites.Count)];
			}
		}

		public void StartStack()
		{
			_active = true;
			StartCoroutine(GenerateBlocks());
		}

		public void StopStack()
		{
			_active = false;
			StopAllCoroutines();
		}

		public void SetPaused(bool paused)
		{
			_paused = paused;
			foreach (var block in _stackBlocks)
			{
				block.SetPaused(paused);
			}
		}

		public void ResetController()
		{
			_speedMultiplier = 1;

			// Negative infinity marks "no block stopped yet".
			_lastBlockPosition = Vector2.negativeInfinity;
			for (var i = _stackBlocks.Count - 1; i >= 0; i--)
			{
				var block = _stackBlocks[i];
				_stackBlocks.RemoveAt(i);
				block.gameObject.SetActive(false);
				Destroy(block.gameObject);
			}
		}

		private System.Collections.IEnumerator GenerateBlocks()
		{
			while (_active)
			{
				if (!_paused)
				{
					GenerateBlock();
					// Example: a multiplier of 1.1 waits 0.91 s plus 0.5 to 1 s. While paused, the
					// loop checks again every 0.1 s.
					yield return new WaitForSeconds(1.0f / _speedMultiplier + Random.Range(0.5f, 1.0f));
				}
				else
				{
					yield return new WaitForSeconds(0.1f);
				}
			}
		}

		private void GenerateBlock()
		{
			var go = Instantiate(_blockPrefab);
			var block = go.GetComponent<Block>();

			float initX;
			float destX;
			if (MathA.Random())
			{
				// The block slides from x ±5.8 to 0.6 past the centre on the opposite side.
				initX = -5.8f;
				destX = 0.6f;
			}
			else
			{
				initX = 5.8f;
				destX = -0.6f;
			}

			var pivot = _stackBlocks.Count == 0 ? _floorTop : _stackBlocks.Last().Top;
			// Puts the new block's bottom on the pivot: a pivot of 2 and a BotOffset of -0.5 give
			// y 2.5.
			var elevation = pivot - block.BotOffset;

			Debug.Log($"[BlocksController] GenerateBlock : y={elevation}; t={(_stackBlocks.Count == 0 ? _floorTop : _stackBlocks.Last().Top)}; b={block.BotOffset}");

			// Speed is 0.5 to 0.6 times the multiplier, so at 1 a crossing takes 1.67 to 2 s.
			block.Setup(_blockSprites[Random.Range(0, _blockSprites.Count)], new Vector2(initX, elevation), new Vector2(destX, elevation), Random.Range(0.5f, 0.6f) * _speedMultiplier);
			block.OnStop += OnBlockStopped;
			block.Move();

			_stackBlocks.Add(block);
		}

		private void OnBlockStopped(Block block)
		{
			if (_active)
			{
				// For the first block after a reset the distance from negative infinity is
				// infinite, so that block never counts as accurate.
				OnStackUp(block, _lastBlockPosition != Vector2.negativeInfinity && Mathf.Abs(_lastBlockPosition.x - block.transform.position.x) <= HighAccuracyThreshold);
				_lastBlockPosition = block.transform.position;
				_speedMultiplier += HighAccuracyThreshold;
			}
		}

		public float GetBlockElevation(Block block)
		{
			// Height of the block's top above the floor top, used as the camera target.
			return block.Top - _floorTop;
		}
	}
}
