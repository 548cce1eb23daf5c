/*
 * Pops up an achievement preview. Show resets the panel to zero scale with a transparent backdrop,
 * fills in the sprite and text, and plays a tap sound. It then grows the panel to full size over
 * 0.25 s while the backdrop fades in. Hide reverses this and deactivates the object when the
 * shrink completes.
 */
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPrevieWindow : MonoBehaviour
{
    public Image Background;
    public RectTransform Container;
    public Image PreviewImage;
    public Text DescriptionText;

    private const float ANIMATION_TIME = 0.25f;

    public void Show(Sprite image, string description, Vector2 pivot)
    {
        gameObject.SetActive(true);

        // The pivot is the point the panel grows from and shrinks toward.
        Container.pivot = pivot;

        Container.localScale = Vector2.zero;
        Background.color = new Color(Background.color.r, Background.color.g, Background.color.b, 0);

        PreviewImage.sprite = image;
        DescriptionText.text = description;

        SoundsManager.Instance.PlaySound("Menu Tap 2");

        MonoSingleton<TransformationManager>.Instance.Scale(Container, Vector2.zero, Vector2.one, ANIMATION_TIME, null,
            OnTick);
    }

    public void Hide()
    {
        MonoSingleton<TransformationManager>.Instance.Scale(Container, Vector2.one, Vector2.zero, ANIMATION_TIME,
            () => { gameObject.SetActive(false); },
            (time) => { OnTick(1 - time); });
    }

    /// <summary>
    /// The backdrop alpha is 0.8 of the progress value, so a progress of 0.5 gives an alpha of 0.4.
    /// </summary>
    private void OnTick(float ratio)
    {
        Background.color = new Color(Background.color.r, Background.color.g, Background.color.b, ratio * 0.8f);
    }
}
