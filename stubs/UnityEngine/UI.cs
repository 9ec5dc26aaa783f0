// Stand-in for Unity's UnityEngine.UI (the engine is not rebuilt): graphics hold their colour,
// sprite and text, nothing is drawn. CrossFadeColor applies the tint at once to the CanvasRenderer.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        [SerializeField] Color m_Color = Color.white;

        public Color GetColor() { return m_Color; }

        public void SetColor(Color color) { m_Color = color; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            Color cur = canvasRenderer.GetColor();
            canvasRenderer.SetColor(useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, cur.a));
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] bool m_Interactable = true;

        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

        /// <summary>A change moves the button to Normal or Disabled, as Unity's does.</summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                DoStateTransition(value ? SelectionState.Normal : SelectionState.Disabled, false);
            }
        }

        /// <summary>There is no EventSystem here: nothing holds the selection.</summary>
        public virtual void Select() { }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            // Only ColorTint is handled; Unity's Selectable also performs SpriteSwap and Animation
            // transitions.
            if (m_Transition != Transition.ColorTint || m_TargetGraphic == null)
            {
                return;
            }
            // Every state but Disabled gets normalColor here, whereas Unity tints Highlighted,
            // Pressed and Selected with their own colours.
            Color tint = state == SelectionState.Disabled ? m_Colors.disabledColor : m_Colors.normalColor;
            m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0 : m_Colors.fadeDuration, true, true);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        /// <summary>
        /// Nothing in this stub invokes onClick; Unity's Button raises it on a pointer click or a
        /// submit.
        /// </summary>
        public ButtonClickedEvent onClick { get { return m_OnClick; } }
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// A plain field here: setting it raises no onValueChanged event, unlike Unity's Toggle.
        /// </summary>
        public bool isOn = true;
    }
}
