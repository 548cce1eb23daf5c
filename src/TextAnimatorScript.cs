/*
 * Moves a text between its base look and a target look (offset from its base position, colour
 * and size). Transition sets the target and the speed: a negative speed moves the text towards
 * the target, a positive one back towards its base, 1 / |speed| seconds for the whole way.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextAnimatorScript : MonoBehaviour
{
    private Text _text;
    private Vector3 _basePosition, _baseScale;
    private Color _baseColor;

    private Vector2 _offset;
    private Color _color;
    private float _size = 1f;
    private float _speed;
    // 1 at the base look, 0 at the target look.
    private float _progress = 1f;

    private void Awake()
    {
        _text = GetComponent<Text>();
        _basePosition = transform.position;
        _baseScale = transform.localScale;
        _baseColor = _text.color;
        _color = _baseColor;
    }

    public void SetText(string text)
    {
        _text.text = text;
    }

    public void Transition(Vector2 offset, Color color, float size, float speed)
    {
        _offset = offset;
        _color = color;
        _size = size;
        _speed = speed;
    }

    public void TransitionToBase()
    {
        _speed = 0f;
        _progress = 1f;
        Apply();
    }

    private void Update()
    {
        if (_speed == 0f)
        {
            return;
        }
        _progress = Mathf.Clamp01(_progress + _speed * Time.deltaTime);
        Apply();
        if (_progress == 0f || _progress == 1f)
        {
            _speed = 0f;
        }
    }

    private void Apply()
    {
        transform.position = _basePosition + (Vector3)(_offset * (1f - _progress));
        transform.localScale = _baseScale * Mathf.Lerp(_size, 1f, _progress);
        _text.color = Color.Lerp(_color, _baseColor, _progress);
    }
}
