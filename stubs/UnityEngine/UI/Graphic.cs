// Stand-in for Unity's UI graphics: Graphic, MaskableGraphic, Image, Text (with its TextGenerator), Mask, Outline. They hold their values; nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    /// <summary>The renderer's part, plain: each character that a Text draws stands at a fixed advance from the font
    /// size, from the top left of the rect, lines a font size high and wrapped at the rect's width.</summary>
    public class TextGenerator
    {
        public readonly IList<UICharInfo> characters = new List<UICharInfo>();

        internal TextGenerator(string drawn, int fontSize, Rect rect)
        {
            float advance = fontSize / 2f, x = rect.xMin, y = rect.yMax;
            foreach (var c in drawn)
            {
                if (c == '\n' || x + advance > rect.xMax && x > rect.xMin) { x = rect.xMin; y -= fontSize; }
                characters.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = c == '\n' ? 0 : advance });
                if (c != '\n') x += advance;
            }
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] private float m_FillAmount = 1;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public int resizeTextMaxSize = 40;
        /// <summary>What the text draws: rich-text tags are not drawn.</summary>
        public string drawnText => Regex.Replace(text ?? "", "<[^>]*>", "");
        public TextGenerator cachedTextGenerator => new TextGenerator(drawnText, fontSize, rectTransform.rect);
    }

    public class Mask : UIBehaviour { }

    public class Outline : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
