/*
 * Rotates the lobby character slot about its vertical axis by horizontal drags on this panel,
 * using world-space drag positions and a fixed sensitivity of 0.6. The slot is looked up from
 * MapLobby each time the panel is enabled.
 */
using Battle_Royale;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
	public class UIRotateLobbyPlayer : BaseUI, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField]
		private float maxSens = 1f; //max sens on screen
		private float sensVal = 0.6f;

		private RectTransform rectTransform;
		private Vector3 prev;

		private Vector2 drag;
		private Vector2 rotate;
		private Vector2 addDrag;

		private Transform charSlot;

		private void OnEnable()
		{
			var lobbyManager = FindObjectOfType<MapLobby>();
			// Without a MapLobby, charSlot keeps its old value and LateUpdate skips rotation if it
			// is null.
			if (lobbyManager != null)
			{
				charSlot = lobbyManager.CharSlot;
			}
		}

		protected override void OnSpawn()
		{
			rectTransform = transform as RectTransform;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			prev = Utils.GetDragWorldPos(rectTransform, eventData);
			drag = Vector2.zero;
		}

		public void OnDrag(PointerEventData eventData)
		{
			Vector3 pos = Utils.GetDragWorldPos(rectTransform, eventData);
			// Delta between consecutive drag positions, so speed follows finger movement per
			// event.
			drag = new Vector2(pos.x - prev.x, pos.y - prev.y);
			prev = pos;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			drag = Vector2.zero;
		}

		public void LateUpdate()
		{
			rotate = (drag + addDrag) * maxSens * Mathf.Clamp01(sensVal);
			addDrag = Vector2.zero;
			drag = Vector2.zero;

			// Negative x, so a drag to the right turns the slot by negative degrees about Y.
			if (charSlot != null)
				charSlot.Rotate(0, -rotate.x, 0);
		}
	}
}
