/*
 * Extends the Unity UI Button with pointer events for click, down, up, enter and exit, each
 * passing the button itself, and tracks whether it is held. Every handler returns early when the
 * button is not interactable, skipping both the base behaviour and the event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Battle_Royale {
public class ButtonAdvanced : Button {

	public bool IsDown { get; private set; }

	/// <summary>
	/// Each event starts with an empty handler, so it can be raised without a null check.
	/// </summary>
	public event ButtonHandler OnClick = (ButtonAdvanced a) => {};
	public event ButtonHandler OnDown = (ButtonAdvanced a) => {};
	public event ButtonHandler OnUp = (ButtonAdvanced a) => {};
		
	public event ButtonHandler OnEnter = (ButtonAdvanced a) => {};
	public event ButtonHandler OnExit = (ButtonAdvanced a) => {};

	public override void OnPointerClick (PointerEventData e)
	{
		if (interactable == false) {
			return;
		}
		base.OnPointerClick (e);
		OnClick (this);
	}

	public override void OnPointerDown (PointerEventData e)
	{
		if (interactable == false) {
			return;
		}
		base.OnPointerDown (e);
		IsDown = true;
		OnDown (this);
	}

	public override void OnPointerUp (PointerEventData e)
	{
		if (interactable == false) {
			return;
		}
		base.OnPointerUp (e);
		// OnUp is raised only after a recorded press, so every OnUp matches an earlier OnDown.
		if (IsDown == false) {
			return;
		}
		IsDown = false;
		OnUp (this);
	}

	public override void OnPointerEnter (PointerEventData e)
	{
		if (interactable == false) {
			return;
		}
		base.OnPointerEnter (e);
		OnEnter (this);
	}

	public override void OnPointerExit (PointerEventData e)
	{
		if (interactable == false) {
			return;
		}
		base.OnPointerExit (e);
		OnExit (this);
	}
}
}
