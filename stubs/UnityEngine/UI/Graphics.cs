// Part of the stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, Text,
// RawImage) and the layout and effect types. Plain values: nothing is drawn or laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ICanvasElement { }
    public interface ILayoutElement { }
    public interface IMaskable { }

    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        public virtual Color color { get; set; } = Color.white;
        static readonly Material defaultMaterial = new Material { name = "Default UI Material" };
        Material _material;
        // as in Unity: with no material set, the shared default UI material
        public virtual Material material { get => _material != null ? _material : defaultMaterial; set => _material = value; }
        public RectTransform rectTransform => GetComponent<RectTransform>();
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic, IMaskable { }

    public class Image : MaskableGraphic, ILayoutElement
    {
        Sprite _override;
        float _fill = 1f;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => _override != null ? _override : sprite; set => _override = value; }
        public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
        public bool preserveAspect { get; set; }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement { }
    public class GridLayoutGroup : LayoutGroup { }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }
}
