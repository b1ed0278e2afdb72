// Stand-in for the Unity engine's UI and events, and for TextMeshPro's text.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Slider : UIBehaviour
    {
        [SerializeField] private float _value;

        /// <summary>
        /// Kept within 0 to 1.
        /// </summary>
        public float value
        {
            get => _value;
            // Unity clamps to the slider's minValue and maxValue, which are 0 and 1 by default;
            // here the bounds are always 0 and 1.
            set => _value = Mathf.Clamp01(value);
        }
    }

    public class Button : UIBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
