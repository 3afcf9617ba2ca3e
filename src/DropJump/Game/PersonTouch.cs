/*
 * Turns a pointer press on this object into a jump attempt. It keeps the object at the camera's
 * height, so the object stays in view as the camera climbs. The person is found in Start, after
 * Awake subscribes to the camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branovia.DropJump.Game
{
	public class PersonTouch : MonoBehaviour, IPointerDownHandler
	{
		[SerializeField]
		private CameraController _cameraController;

		private PersonController _personController;

		private Vector3 _initPosition;
		private Vector3 _currPosition;

		private void Awake()
		{
			_cameraController.OnPositionChanged += OnCameraPositionChanged;
			_initPosition = transform.position;
			_currPosition = _initPosition;
		}

		private void Start()
		{
			_personController = FindObjectOfType<PersonController>();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			_personController.TryJump();
		}

		public void OnCameraPositionChanged(float cameraY)
		{
			_currPosition.y = cameraY;
			transform.position = _currPosition;
		}
	}
}
