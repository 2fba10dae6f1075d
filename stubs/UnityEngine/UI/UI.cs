// Stand-in for UnityEngine.UI: the UI components hold their values; the host presses a button by
// invoking onClick, as a scene's wiring does. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        /// <summary>
        /// These bounds are plain fields here, so changing them neither re-clamps value nor raises
        /// onValueChanged, while Unity's Slider re-applies its value when either bound changes.
        /// </summary>
        private float _value;
        public float minValue;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return _value; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped != _value)
                {
                    _value = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (value != _isOn)
                {
                    _isOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : Behaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    }

    /// <summary>Finds the UI objects under the pointer: those the host lists in
    /// <see cref="PointerEventData.hovered"/> that lie below this raycaster and are active.</summary>
    public class GraphicRaycaster : Behaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (GameObject hovered in eventData.hovered)
            {
                for (Transform t = hovered.transform; t != null; t = t.parent)
                {
                    if (t == transform && hovered.activeInHierarchy)
                    {
                        // Only gameObject is set, in hovered order, while Unity also fills in
                        // depth, distance and module and sorts hits by depth.
                        resultAppendList.Add(new RaycastResult { gameObject = hovered });
                        break;
                    }
                }
            }
        }
    }
}
