// Stand-in for Unity's UI graphics: Graphic, MaskableGraphic, Image, Text, Mask, Outline. They hold their values; nothing is drawn.
using UnityEngine.EventSystems;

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
    }

    public class Mask : UIBehaviour { }

    public class Outline : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
