// Stand-in for Unity's UI package (UnityEngine.UI): graphics draw nothing here; what is set is kept and read back.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public virtual Color color { get { return _color; } set { _color = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] private string _text = "";

        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }

        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }
}
