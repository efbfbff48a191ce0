/*
 * Extends NGUI's UIKeyNavigation so arrow keys and Tab move selection between widgets, with a
 * shared SelectionFrame that highlights the selected widget and shows arrows for directions that
 * lead somewhere. Neighbours are set explicitly through OnUP, OnDOWN, OnLEFT and OnRIGHT, or
 * cleared with BlockNavigation. SetDirection separately masks which arrow keys are honoured. Arrow
 * visibility is recomputed one frame later by a coroutine. The frame is drawn only on Android TV,
 * and the static enableSelection switch turns key handling off for every instance.
 */
using System.Collections;
using UnityEngine;
using evbenia.plugins;

public class FrameSelection : UIKeyNavigation
{
    /// <summary>
    /// Static, so clearing it stops key navigation on every FrameSelection at once.
    /// </summary>
    public static bool enableSelection = true;

    public UIWidget widgetToSelect;

    private SelectionFrame _selectionFrame;
    private bool _upEnable = true;
    private bool _downEnable = true;
    private bool _rightEnable = true;
    private bool _leftEnable = true;
    /// <summary>
    /// Enabled state saved by SetEnabledByWindowQueue(false) and restored by
    /// SetEnabledByWindowQueue(true).
    /// </summary>
    private bool lastState = true;

    private void Awake()
    {
        // Requires ScreenManager's selectionFrame to exist when this component wakes.
        _selectionFrame = ScreenManager.Get.selectionFrame.GetComponent<SelectionFrame>();
    }

    public void BlockNavigation(bool up, bool down, bool left, bool right)
    {
        // A true flag clears that neighbour and false keeps it; the Explicit constraint then
        // limits movement to the neighbours that remain.
        onUp = up ? null : onUp;
        onLeft = left ? null : onLeft;
        onRight = right ? null : onRight;
        onDown = down ? null : onDown;
        constraint = Constraint.Explicit;

        UpdateShowArrows();
    }

    public void BlockNavigation(bool block = true)
    {
        // Unblocking also re-enables all four directions, while blocking leaves the direction mask
        // as it was.
        if (!block)
        {
            SetDirection(FrameDirection.NONE);
        }
        onUp = null;
        onLeft = null;
        onRight = null;
        onDown = null;
        // Explicit with no neighbours stops movement, while None lets NGUI search for neighbours
        // itself.
        constraint = block ? Constraint.Explicit : Constraint.None;

        UpdateShowArrows();
    }

    public void SetDirection(FrameDirection direction)
    {
        // The chosen direction stays enabled and the others are turned off; NONE enables all four,
        // and any unlisted value changes nothing.
        switch (direction)
        {
            case FrameDirection.DOWN:
                _downEnable = true;
                _upEnable = false;
                _leftEnable = false;
                _rightEnable = false;
                break;
            case FrameDirection.UP:
                _upEnable = true;
                _downEnable = false;
                _leftEnable = false;
                _rightEnable = false;
                break;
            case FrameDirection.LEFT:
                _leftEnable = true;
                _upEnable = false;
                _downEnable = false;
                _rightEnable = false;
                break;
            case FrameDirection.RIGHT:
                _rightEnable = true;
                _upEnable = false;
                _downEnable = false;
                _leftEnable = false;
                break;
            case FrameDirection.NONE:
                _upEnable = true;
                _downEnable = true;
                _leftEnable = true;
                _rightEnable = true;
                break;
        }
    }

    protected override void OnKey(KeyCode key)
    {
        // Keys are ignored while this object is inactive or selection is switched off globally.
        if (!NGUITools.GetActive(this) || !enableSelection)
        {
            return;
        }

        GameObject go = null;

        switch (key)
        {
            case KeyCode.LeftArrow:
                if (_leftEnable)
                {
                    go = GetLeft();
                }
                break;
            case KeyCode.RightArrow:
                if (_rightEnable)
                {
                    go = GetRight();
                }
                break;
            case KeyCode.UpArrow:
                if (_upEnable)
                {
                    go = GetUp();
                }
                break;
            case KeyCode.DownArrow:
                if (_downEnable)
                {
                    go = GetDown();
                }
                break;
            case KeyCode.Tab:
                // Shift+Tab tries left, up, down, then right, and plain Tab tries right, down, up,
                // then left, taking the first that exists; Tab ignores the direction mask.
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    go = GetLeft();
                    if (go == null) go = GetUp();
                    if (go == null) go = GetDown();
                    if (go == null) go = GetRight();
                }
                else
                {
                    go = GetRight();
                    if (go == null) go = GetDown();
                    if (go == null) go = GetUp();
                    if (go == null) go = GetLeft();
                }
                break;
        }

        // When no target is found, the current selection stays.
        if (go != null)
        {
            UICamera.selectedObject = go;
        }
    }

    /// <summary>
    /// Keeps a single neighbour, clears the other three and refreshes the arrows.
    /// </summary>
    public void OnUP(GameObject go)
    {
        onLeft = null;
        onRight = null;
        onDown = null;
        onUp = go;
        constraint = Constraint.Explicit;

        UpdateShowArrows();
    }

    public void OnDOWN(GameObject go)
    {
        onUp = null;
        onLeft = null;
        onRight = null;
        onDown = go;
        constraint = Constraint.Explicit;

        UpdateShowArrows();
    }

    /// <summary>
    /// Like OnUP but for left, and this one leaves the arrows as they were.
    /// </summary>
    public void OnLEFT(GameObject go)
    {
        onUp = null;
        onRight = null;
        onDown = null;
        onLeft = go;
        constraint = Constraint.Explicit;
    }

    public void OnRIGHT(GameObject go)
    {
        onUp = null;
        onLeft = null;
        onDown = null;
        onRight = go;
        constraint = Constraint.Explicit;
    }

    private void OnSelect(bool isSelected)
    {
        // Highlighting happens only on Android TV, so elsewhere selection changes do nothing here.
        if (!DeviceInfo.Get.IsAndroidTV)
        {
            return;
        }

        // Forwards the event to the target widget when it sits on another object, so that widget
        // can react too.
        if (widgetToSelect != null && widgetToSelect.gameObject != gameObject)
        {
            widgetToSelect.gameObject.SendMessage("OnSelect", isSelected, SendMessageOptions.DontRequireReceiver);
        }

        if (isSelected)
        {
            // Falls back to this object's own UIWidget; with none, the frame is not shown and the
            // arrows are not refreshed.
            if (widgetToSelect == null)
            {
                widgetToSelect = GetComponent<UIWidget>();
                if (widgetToSelect == null)
                {
                    return;
                }
            }

            // Only selection shows and resizes the frame, and deselection leaves the frame as it
            // is.
            RSNGUITools.SetActive(_selectionFrame.gameObject, isSelected);
            _selectionFrame.SetSize(widgetToSelect);
        }

        UpdateShowArrows();
    }

    public void UpdateShowArrows()
    {
        // Runs the arrow check in a coroutine that waits one frame before reading the neighbours.
        StartCoroutine(LateUpdateShowArrows());
    }

    private IEnumerator LateUpdateShowArrows()
    {
        yield return null;

        // An arrow shows only when its direction is allowed and a neighbour exists there.
        RSNGUITools.SetActive(_selectionFrame.arrowLeft.gameObject, _leftEnable && GetLeft() != null);
        RSNGUITools.SetActive(_selectionFrame.arrowRight.gameObject, _rightEnable && GetRight() != null);
        RSNGUITools.SetActive(_selectionFrame.arrowTop.gameObject, _upEnable && GetUp() != null);
        RSNGUITools.SetActive(_selectionFrame.arrowDown.gameObject, _downEnable && GetDown() != null);
    }

    public void SetEnabledByWindowQueue(bool enable)
    {
        // Disabling saves the current flag and enabling restores that saved flag instead of
        // forcing true, so a component already off before the queue disabled it stays off.
        if (!enable)
        {
            lastState = enabled;
            enabled = enable;
        }
        if (enable)
        {
            enabled = lastState;
        }
    }
}
