/*
 * Gives a ButtonAdvanced press feedback by scaling a target RectTransform and a group of others:
 * pressing shrinks them to downSizeScale, and releasing restores upSizeScale. The handlers are
 * attached in Start. isDown remembers the press, so dragging off the button and back on while held
 * switches the scale back and forth.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle_Royale {
public class IconResizer : MonoBehaviour {

    [SerializeField] private ButtonAdvanced button;
    [SerializeField] private RectTransform target;
    [SerializeField] private List<RectTransform> targetGroup;

    [SerializeField] private Vector3 upSizeScale = new Vector3(1, 1, 1);
    [SerializeField] private Vector3 downSizeScale = new Vector3(0.95f, 0.95f, 0.95f);

    private bool isDown;

    void Start() {
        button.OnUp += delegate
        {
            isDown = false;
            target.localScale = upSizeScale;
            ResizeTargetGroup(upSizeScale);
        };
        button.OnDown += delegate
        {
            isDown = true;
            target.localScale = downSizeScale;
            ResizeTargetGroup(downSizeScale);
        };
        button.OnEnter += delegate
        {
            // Without a press, hovering over the button or leaving it does not change the scale.
            if (isDown)
            {
                target.localScale = downSizeScale;
                ResizeTargetGroup(downSizeScale);
            }                
        };
        button.OnExit += delegate
        {
            if (isDown)
            {
                target.localScale = upSizeScale;
                ResizeTargetGroup(upSizeScale);
            }
        };
    }

    void ResizeTargetGroup(Vector3 size)
    {
        foreach (var item in targetGroup)
        {
            item.localScale = size;
        }
    }
}
}
