// Stand-in for the Unity engine: RectTransform, RectTransformUtility and Canvas (a screen-space overlay: world units are pixels).
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta, anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}

	public static class RectTransformUtility
	{
		/// <summary>
		/// This stub ignores cam and always returns true, while Unity raycasts through the camera
		/// onto the rectangle's plane and can return false.
		/// </summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect != null ? rect.position.z : 0f);
			return true;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour { }
}
