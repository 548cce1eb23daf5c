/*
 * Shows one achievement cell. Init stores the cell's index, sprite and text. The button then asks
 * AchievementsManager to preview the stored index at the cell's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsListItem : MonoBehaviour
{
    public Button ShowButton;
    public Text Description;
    public Image Image;

    private int _index;

    public void Awake()
    {
        ShowButton.onClick.AddListener(() => { AchievementsManager.Instance.ShowPreview(_index, transform.position); });
    }

    public void Init(int index, Sprite sprite, string text)
    {
        _index = index;

        Image.sprite = sprite;
        Description.text = text;
    }
}
