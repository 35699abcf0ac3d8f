// Stand-in for Unity's UI (UnityEngine.UI): graphics, text, images, buttons and toggles. It draws nothing and takes no
// pointer events (the host calls a button's method itself, as a click wired in the editor would): it keeps what the
// scripts set (colour, text, sprite, texture, interactable, colours, isOn) so that it can be read back and shown.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    /// <summary>
    /// Unity's ColorBlock also holds pressed, selected and disabled colours, colorMultiplier and
    /// fadeDuration.
    /// </summary>
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }

        // Unity's defaults.
        internal static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f)
        };
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; } = true;
    }
}
