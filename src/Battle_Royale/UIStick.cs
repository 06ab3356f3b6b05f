/*
 * Virtual joystick: a drag places the outline and knob at the touch point, moves the knob within
 * the outline's radius, and outputs the offset, scaled to at most length 1, as Input. Update adds
 * WASD keys to that value and raises StickChanged every frame. Val holds the offset length from 0
 * to 1, and a network disconnect ends the drag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Battle_Royale;

namespace Battle_Royale
{
	public class UIStick : BaseUI, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public EventHandler StickChanged;
		
		[SerializeField] private Image contour;
		[SerializeField] private Image circle;

		private RectTransform rectTransform;
		private float radius;
		private Vector3 start;
		private Vector3 pos;
		private Vector3 vec;
		private Vector3 dir;
		private float len;
		private float val;
		private Vector3 tar;
		private Vector3 set;

		private Vector2 drag;
		private Vector2 input;

		public Vector2 Input
		{
			get
			{
				return input;
			}
		}

		public float Val
	    {
			get
	        {
				return val;
	        }
	    }

		protected override void OnSpawn()
		{
			rectTransform = transform as RectTransform;
			contour.gameObject.SetActive(false);
			circle.gameObject.SetActive(false);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			contour.gameObject.SetActive(true);
			circle.gameObject.SetActive(true);
			start = Utils.GetDragWorldPos(rectTransform, eventData);
			contour.transform.position = start;
			circle.transform.position = start;
			// Radius is half the outline's rect width.
			radius = (contour.transform as RectTransform).rect.width / 2;
			drag = Vector2.zero;
			input = drag;
		}

		public void OnDrag(PointerEventData eventData)
		{
			pos = Utils.GetDragWorldPos(rectTransform, eventData);

			vec = pos - start;
			dir = vec.normalized;
			len = vec.magnitude;
			// Example: radius 100 and length 150 gives val 1, knob at the edge; length 50 gives
			// 0.5.
			val = Mathf.Clamp01(len / radius);
			tar = dir * val;
			set = start + (tar * radius);

			drag = new Vector2(tar.x, tar.y);
			circle.transform.position = set;
			input = drag;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			contour.gameObject.SetActive(false);
			circle.gameObject.SetActive(false);
			drag = Vector2.zero;
			input = drag;
		}

		public void Update()
		{
			// Keys add to the drag, so a component can go beyond 1, e.g. drag x 0.5 with D gives
			// 1.5, and opposite keys cancel.
			input = drag;

			if (UnityEngine.Input.GetKey(KeyCode.W))
			{
				input = new Vector2(input.x, input.y + 1);
			}
			if (UnityEngine.Input.GetKey(KeyCode.S))
			{
				input = new Vector2(input.x, input.y - 1);
			}
			if (UnityEngine.Input.GetKey(KeyCode.A))
			{
				input = new Vector2(input.x - 1, input.y);
			}
			if (UnityEngine.Input.GetKey(KeyCode.D))
			{
				input = new Vector2(input.x + 1, input.y);
			}

			// Raised every frame, even when the input has not changed.
			StickChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnDisconnected(object sender, EventArgs e)
		{
			// Ending the drag hides the stick and zeroes the input.
			OnEndDrag(null);
		}

		public void SetDependencies(NetGame netGame)
	    {
			// Subscribes to Boot.NetGame's Disconnected event.
			Boot.NetGame.Disconnected += OnDisconnected;
	    }
	}
}
