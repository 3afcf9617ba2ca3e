/*
 * Pulses the alpha of a UI Text on a sine wave and keeps its starting colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.DropJump.Game.Ui
{
	[RequireComponent(typeof(Text))]
	public class BlinkingText : MonoBehaviour
	{
		private Text _text;
		private Color _color;
		private float _timer;

		[SerializeField]
		private float _minOpaquity = 0.1f;
		[SerializeField]
		private float _speed = 4.0f;

		private void Start()
		{
			_text = GetComponent<Text>();
			_color = _text.color;
		}

		private void Update()
		{
			// The timer is in radians, so at speed 4 one pulse takes about 1.57 s. With a minimum
			// of 0.1 the alpha centres on 0.55 and swings by 0.45.
			_timer += Time.deltaTime * _speed;
			// The alpha runs from m to 1, where m is the minimum opacity.
			_text.color = new Color(_color.r, _color.g, _color.b, (1 + _minOpaquity) * 0.5f + (1 - _minOpaquity) * 0.5f * Mathf.Sin(_timer));
		}
	}
}
