// Stand-in for UnityEngine.UI's Image and Text: plain state holders on a RectTransform; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Graphic() { if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>(); }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }
}
