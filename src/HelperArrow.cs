/*
 * Places guide arrows from a shared prefab onto NGUI widgets, either at a given local position or
 * at the middle of one of the target's edges, rotated to match the chosen direction. Arrows
 * created with a name are kept in a static registry. Creating another arrow under the same name
 * first finishes the old one, and StopArrowByName or ReanimateArrowByName can reach it later.
 * StartAnimation uses each arrow's stored text and direction to place the label.
 */
using System.Collections.Generic;
using UnityEngine;
using evbenia.plugins;

public class HelperArrow : MonoBehaviour
{
    public const string EQUIPMENT_ARROW = "equipment_arrow";
    public const string MAP_ARROW = "map_arrow";

    /// <summary>
    /// AddArrow and StartAnimation have no case for TouchDown or ArrowDown. Such an arrow keeps the
    /// prefab's rotation, sits at the target's pivot when no position is given, and puts its label
    /// at its local origin.
    /// </summary>
    public enum Direction
    {
        TOP,
        BOTTOM,
        LEFT,
        RIGHT,
        TouchDown,
        ArrowDown
    }

    public UIWidget self;
    public UIWidget arrow;
    public Animation arrowAnimation;
    public UIWidget target;
    public UILabel label;

    public static void AddArrow(UIWidget target, string arrowName = null, string text = null)
    {
        AddArrow(target, Vector3.zero, Direction.TOP, target, arrowName, text);
    }

    public static void AddArrow(UIWidget target, Vector3 targetPosition, string arrowName = null, string text = null)
    {
        AddArrow(target, targetPosition, Direction.TOP, target, arrowName, text);
    }

    public static void AddArrow(UIWidget target, Direction sourceDir, string arrowName = null, string text = null)
    {
        AddArrow(target, Vector3.zero, sourceDir, target, arrowName, text);
    }

    public static void AddArrow(UIWidget target, Direction sourceDir, UIWidget parent, string arrowName = null, string text = null)
    {
        AddArrow(target, Vector3.zero, sourceDir, parent, arrowName, text);
    }

    public static void AddArrow(UIWidget target, Vector3 targetPosition, Direction sourceDir, UIWidget parent, string arrowName = null, string text = null)
    {
        if (arrowName != null)
        {
            StopArrowByName(arrowName);
        }

        // The prefab is loaded once and then reused for every later arrow; the device type at the
        // first call picks the phone or tablet variant.
        if (_prefab == null)
        {
            if (DeviceInfo.Get.IsMobile)
            {
                _prefab = Resources.Load("UI/phone/ArrowContainer@phone") as GameObject;
            }
            else
            {
                _prefab = Resources.Load("UI/tablet/ArrowContainer") as GameObject;
            }
        }

        // The arrow becomes a child of parent, which is the target itself in the shorter
        // overloads. A null GameObject or a missing HelperArrow component ends the call with
        // nothing registered or animated.
        GameObject arrowGO = NGUITools.AddChild(parent.gameObject, _prefab);
        if (arrowGO == null)
        {
            return;
        }

        HelperArrow arrowObject = arrowGO.GetComponent<HelperArrow>();
        if (arrowObject == null)
        {
            return;
        }

        // The arrow draws 500 depth above the target and the label one above the arrow, so both
        // appear over the widget they point at.
        arrowObject.arrow.depth = target.depth + 500;
        arrowObject.label.depth = arrowObject.arrow.depth + 1;

        if (targetPosition != Vector3.zero)
        {
            arrowGO.transform.localPosition = targetPosition;
        }
        else
        {
            // With no position given, the arrow goes on the target's edge named by sourceDir, in
            // the target's local space corrected for its pivot. Example: width 100, height 40 and
            // pivot (0.5, 0.5) with TOP give x = 50 - 50 = 0 and y = 40 - 20 = 20, the middle of
            // the top edge.
            Vector2 targetPivotOffset = target.pivotOffset;
            int width = target.width;
            int height = target.height;

            float x = 0;
            float y = 0;

            if (sourceDir == Direction.TOP || sourceDir == Direction.BOTTOM)
            {
                x = width / 2 - targetPivotOffset.x * width;

                if (sourceDir == Direction.TOP)
                {
                    y = height - targetPivotOffset.y * height;
                }
                else
                {
                    y = -targetPivotOffset.y * height;
                }
            }
            else if (sourceDir == Direction.LEFT || sourceDir == Direction.RIGHT)
            {
                y = height / 2 - targetPivotOffset.y * height;

                if (sourceDir == Direction.LEFT)
                {
                    x = -targetPivotOffset.x * width;
                }
                else
                {
                    x = width - targetPivotOffset.x * width;
                }
            }

            arrowGO.transform.position = target.transform.TransformPoint(new Vector3(x, y, 0));
        }

        // TOP keeps the prefab's own orientation; BOTTOM, LEFT and RIGHT rotate it about z by 180,
        // 90 and 270 degrees.
        switch (sourceDir)
        {
            case Direction.TOP:
                {
                    arrowGO.transform.eulerAngles = Vector3.zero;
                    break;
                }

            case Direction.BOTTOM:
                {
                    arrowGO.transform.eulerAngles = new Vector3(0, 0, 180);
                    break;
                }

            case Direction.LEFT:
                {
                    arrowGO.transform.eulerAngles = new Vector3(0, 0, 90);
                    break;
                }

            case Direction.RIGHT:
                {
                    arrowGO.transform.eulerAngles = new Vector3(0, 0, 270);
                    break;
                }
        }

        // Text and direction are kept per arrow, so StartAnimation on an older arrow uses the
        // ones it was created with.
        arrowObject._text = text;
        arrowObject._direction = sourceDir;
        arrowObject._name = arrowName;
        arrowObject.target = target;

        if (arrowName != null)
        {
            // Only named arrows are registered, so unnamed ones can't be reached through the
            // by-name methods.
            _activeArrows[arrowName] = arrowObject;
        }

        arrowObject.StartAnimation();
    }

    public static void StopArrowByName(string name)
    {
        if (_activeArrows.ContainsKey(name))
        {
            _activeArrows[name].FinishAnimation();
        }
    }

    /// <summary>
    /// Replays a registered arrow with its stored text and direction; unknown names and arrows
    /// without an animation are ignored.
    /// </summary>
    public static void ReanimateArrowByName(string name)
    {
        if (_activeArrows.ContainsKey(name) && _activeArrows[name].arrowAnimation != null)
        {
            _activeArrows[name].StartAnimation();
        }
    }

    /// <summary>
    /// Shows or hides the label from the arrow's text, then replays the arrow animation from full
    /// opacity.
    /// </summary>
    public void StartAnimation()
    {
        if (_text != null)
        {
            label.text = _text;
            RSNGUITools.SetActive(label.gameObject, true);
            // The label is reset to world rotation zero so it reads upright on a turned arrow,
            // while its offset is in the arrow's rotated frame with y pointing away from the
            // target. For TOP, an arrow height of 60 and a label height of 30 give y = 60 + 15 =
            // 75. For LEFT and RIGHT the upright label lies across that axis, so its width spaces
            // it along y and half its height shifts it sideways.
            label.transform.eulerAngles = Vector3.zero;

            float y = 0;
            float x = 0;

            switch (_direction)
            {
                case Direction.TOP:
                case Direction.BOTTOM:
                {
                    y = arrow.height + label.height * 0.5f;
                    break;
                }
                case Direction.LEFT:
                {
                    x = label.height * 0.5f;
                    y = arrow.height + label.width * 0.5f;
                    break;
                }
                case Direction.RIGHT:
                {
                    x = -label.height * 0.5f;
                    y = arrow.height + label.width * 0.5f;
                    break;
                }
            }
            label.transform.localPosition = new Vector3(x, y);
        }
        else
        {
            RSNGUITools.SetActive(label.gameObject, false);
        }

        // Alpha returns to 1 before the clip plays, and the DisableAfterForward condition disables
        // the animated object once the forward play ends.
        self.alpha = 1f;
        ActiveAnimation.Play(arrowAnimation, "HelperArrow", AnimationOrTween.Direction.Forward,
            AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DisableAfterForward);
    }

    public void FinishAnimation()
    {
        // The registry entry under this arrow's name is removed before the arrow is destroyed, so
        // by-name calls no longer find it.
        if (_name != null && _activeArrows.ContainsKey(_name))
        {
            _activeArrows.Remove(_name);
        }

        if (self != null)
        {
            Destroy(self.gameObject);
        }
    }

    private static Dictionary<string, HelperArrow> _activeArrows = new Dictionary<string, HelperArrow>();

    private static GameObject _prefab;

    private string _text;
    private Direction _direction;

    private string _name;
}
