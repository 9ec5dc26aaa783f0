/*
 * Button that tints every Graphic under it, its own included, instead of only its target graphic,
 * so text and icons change colour together. Each selection state maps to the matching colour from
 * the colour block, times the colour multiplier.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  Button which can contain more than one color image,such as text and icon.
/// </summary>
public class MultiImageButton : Button
{
    private Graphic[] m_graphics;
    protected Graphic[] Graphics
    {
        get
        {
            // Cached on first use, so graphics added under the button later are not tinted.
            if(m_graphics == null)
            {
                m_graphics = transform.GetComponentsInChildren<Graphic>();
            }
            return m_graphics;
        }
    }
    /// <summary>
    /// 变色
    /// </summary>
    /// <param name="state"></param>
    /// <param name="instant"></param>
    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color tintColor;
        switch (state)
        {
            case SelectionState.Normal:
                tintColor = colors.normalColor;
                break;
            case SelectionState.Highlighted:
                tintColor = colors.highlightedColor;
                break;
            case SelectionState.Pressed:
                tintColor = colors.pressedColor;
                break;
            case SelectionState.Disabled:
                tintColor = colors.disabledColor;
                break;
            default:
                tintColor = Color.black;
                break;
        }
        // Only ColorTint is supported; any other transition throws NotSupportedException while the
        // object is active.
        if (gameObject.activeInHierarchy)
        {
            switch (transition)
            {
                case Transition.ColorTint:
                    //must multi colorMultiplier? why?
                    ColorTween(tintColor * colors.colorMultiplier, instant);
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }
    }

    void ColorTween(Color targetColor, bool instant)
    {
        // Needs targetGraphic set even though every cached graphic gets tinted; an instant change
        // uses a zero fade.
        if(targetGraphic == null)
        {
            return;
        }
        Graphic[] graphics = Graphics;
        foreach (var item in graphics)
        {
            item.CrossFadeColor(targetColor,instant ? 0 : colors.fadeDuration, true, true);
        }
    }
   
}
