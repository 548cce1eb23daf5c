// Stand-in for Unity's UI package (UnityEngine.UI): a ScrollRect without layout - the normalized position is
// kept as set and a change is reported to onValueChanged, as Unity does when the content moves.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform _content;
        [SerializeField] private bool _horizontal = true;
        [SerializeField] private bool _vertical = true;
        [SerializeField] private Vector2 _normalizedPosition;
        [SerializeField] private ScrollRectEvent _onValueChanged = new ScrollRectEvent();

        public RectTransform content { get { return _content; } set { _content = value; } }

        public bool horizontal { get { return _horizontal; } set { _horizontal = value; } }

        public bool vertical { get { return _vertical; } set { _vertical = value; } }

        /// <summary>
        /// Velocity is only what was last assigned, since nothing here moves it. Unity's ScrollRect
        /// changes it itself while dragging and with inertia.
        /// </summary>
        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set
            {
                if (_normalizedPosition == value) return;
                _normalizedPosition = value;
                _onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, _normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { normalizedPosition = new Vector2(_normalizedPosition.x, value); }
        }
    }
}
