// Stand-in for NGUI's TweenColor: tweens the colour of the UI Graphic or SpriteRenderer on its object.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each step lerps from toward to and colours both a Graphic and a SpriteRenderer, when present.
/// </summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public Color value
    {
        get
        {
            var graphic = GetComponent<Graphic>();
            if (graphic != null) return graphic.color;
            var sprite = GetComponent<SpriteRenderer>();
            return sprite != null ? sprite.color : Color.white;
        }
        set
        {
            var graphic = GetComponent<Graphic>();
            if (graphic != null) graphic.color = value;
            var sprite = GetComponent<SpriteRenderer>();
            if (sprite != null) sprite.color = value;
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = Color.Lerp(from, to, factor);
    }
}
