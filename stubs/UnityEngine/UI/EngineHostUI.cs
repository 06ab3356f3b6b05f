// Stand-in for the Unity engine: the UI part of EngineHost, the stand-in's own host-side API (not Unity's): find UI
// objects, deliver pointer and drag events, set toggles, sliders and input fields, and list the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		static readonly Dictionary<GameObject, int> uiDrags = new Dictionary<GameObject, int>();
		static int uiDragCount;

		// An active object by name or by path "A/B/C" (the path may be the tail of the full path); null if none.
		public static GameObject Find(string nameOrPath)
		{
			// The leading '/' is trimmed, so unlike GameObject.Find a path never has to start at a
			// root. The added "/" stops "B/C" from matching "AB/C".
			string tail = "/" + nameOrPath.Trim('/');
			foreach (var root in Roots.ToArray())
				foreach (var go in root.transform.Walk(false))
					if (go.activeInHierarchy && ("/" + UiPath(go)).EndsWith(tail)) return go;
			return null;
		}

		// Touch press then release on it: enter, down, up, click, exit.
		public static void Click(GameObject go) { Press(go); UiRelease(go); }
		public static void Press(GameObject go)
		{
			UiGet<Transform>(go);
			UiSend<IPointerEnterHandler>(go, h => h.OnPointerEnter(UiData(go, Vector2.zero)));
			UiSend<IPointerDownHandler>(go, h => h.OnPointerDown(UiData(go, Vector2.zero)));
		}
		public static void Release(GameObject go) { UiGet<Transform>(go); UiRelease(go); }
		static void UiRelease(GameObject go)
		{
			UiSend<IPointerUpHandler>(go, h => h.OnPointerUp(UiData(go, Vector2.zero)));
			UiSend<IPointerClickHandler>(go, h => h.OnPointerClick(UiData(go, Vector2.zero)));
			UiSend<IPointerExitHandler>(go, h => h.OnPointerExit(UiData(go, Vector2.zero)));
		}

		// Down, begin drag and one drag by `delta` now; end drag and up at the start of the first frame after `seconds`
		// (at least one whole frame later, so that the drag is seen by one Update and LateUpdate, or held that long).
		// A later drag on the same object takes it over: the earlier drag's end is not sent.
		public static void Drag(GameObject go, Vector2 delta, float seconds = 0f)
		{
			UiGet<Transform>(go);
			int n = uiDrags[go] = ++uiDragCount;
			UiSend<IPointerDownHandler>(go, h => h.OnPointerDown(UiData(go, Vector2.zero)));
			// Begin drag goes out at once. Unity's input modules send it only after the pointer
			// moves past the event system's drag threshold.
			UiSend<IBeginDragHandler>(go, h => h.OnBeginDrag(UiData(go, Vector2.zero)));
			UiSend<IDragHandler>(go, h => h.OnDrag(UiData(go, delta, delta)));
			UiAt(Time.time + seconds, true, () =>
			{
				if (!go || uiDrags.GetValueOrDefault(go) != n) return;
				uiDrags.Remove(go);
				UiSend<IEndDragHandler>(go, h => h.OnEndDrag(UiData(go, Vector2.zero, delta)));
				UiSend<IPointerUpHandler>(go, h => h.OnPointerUp(UiData(go, Vector2.zero, delta)));
			});
		}

		public static void SetToggle(GameObject go, bool isOn) => UiGet<Toggle>(go).isOn = isOn;
		public static void SetSlider(GameObject go, float value) => UiGet<Slider>(go).value = value;
		public static void SetText(GameObject go, string text)
		{
			var input = UiGet<InputField>(go);
			input.text = text;
			// Ends the edit as a user would. In Unity, setting InputField.text alone raises no
			// onEndEdit.
			input.onEndEdit.Invoke(input.text);
		}

		// Active objects holding UI (Text, Button, Toggle, Slider, InputField, Image) and their parents, indented by depth:
		// "[btnPlay]" a button, "[x] name" a toggle, "name <0.5>" a slider, "name [input: text]", "name: text" a text,
		// "name (sprite) <fill 0.5>" an image.
		public static string Screen()
		{
			var sb = new StringBuilder();
			foreach (var root in Roots.ToArray()) UiLines(root, 0, sb);
			return sb.ToString();
		}

		static void UiLines(GameObject go, int depth, StringBuilder sb)
		{
			if (!go.activeInHierarchy) return;
			var sub = new StringBuilder();
			foreach (var c in go.transform.m_Children.ToArray()) UiLines(c.gameObject, depth + 1, sub);
			string line = UiLine(go);
			if (line == null && sub.Length == 0) return;
			sb.Append(' ', depth * 2).AppendLine(line ?? go.name).Append(sub);
		}

		static string UiLine(GameObject go)
		{
			string n = go.name, s = null;
			if (go.GetComponent<Button>() is Button b) s = "[" + n + "]" + (b.enabled && b.IsInteractable() ? "" : " (disabled)");
			else if (UiOn<Toggle>(go) is Toggle t) s = (t.isOn ? "[x] " : "[ ] ") + n;
			else if (UiOn<Slider>(go) is Slider sl) s = n + " <" + UiNum(sl.value) + ">";
			else if (UiOn<InputField>(go) is InputField i) s = n + " [input: " + i.text + "]";
			else if (UiOn<Image>(go) is Image im) s = n + (im.sprite ? " (" + im.sprite.name + ")" : "") + (im.fillAmount < 1f ? " <fill " + UiNum(im.fillAmount) + ">" : "");
			if (UiOn<Text>(go) is Text tx) s = (s ?? n) + ": " + tx.text?.Replace("\n", " / ");
			return s;
		}

		static string UiNum(float f) => f.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
		static T UiOn<T>(GameObject go) where T : Behaviour => go.GetComponents<T>().FirstOrDefault(c => c.enabled);

		static T UiGet<T>(GameObject go) where T : Component
		{
			if (!go || !go.activeInHierarchy) throw new InvalidOperationException("not an active object: " + (go ? UiPath(go) : "null"));
			return go.GetComponent<T>() ?? throw new InvalidOperationException(UiPath(go) + " has no " + typeof(T).Name);
		}

		static string UiPath(GameObject go) => go.transform.parent == null ? go.name : UiPath(go.transform.parent.gameObject) + "/" + go.name;

		static PointerEventData UiData(GameObject go, Vector2 delta, Vector2 moved = default)
		{
			return new PointerEventData(EventSystem.current) { position = (Vector2)go.transform.position + moved, delta = delta };
		}

		// Like Unity's ExecuteEvents.ExecuteHierarchy: the nearest object upward with an active handler gets the event.
		static void UiSend<T>(GameObject go, Action<T> call) where T : class
		{
			for (var t = go.transform; t != null; t = t.parent)
			{
				var hs = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
				if (hs.Length == 0) continue;
				foreach (var h in hs) call(h);
				return;
			}
		}

		static void UiAt(float time, bool first, Action a) => Later(() => { if (first || Time.time + 1E-5f < time) UiAt(time, false, a); else a(); });
	}
}
