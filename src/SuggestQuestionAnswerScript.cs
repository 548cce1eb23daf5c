/*
 * Drives one answer row in the question suggestion form. Its owner gives it an index and two
 * callbacks through Init. Ending an edit reports the index with the text, and the select button
 * reports the index as the correct answer before hiding itself. The owner recolors rows and clears
 * them with Clear.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SuggestQuestionAnswerScript : MonoBehaviour
{
    [SerializeField] private Image _buttonImage;
    [SerializeField] private Button _selectButton;
    [SerializeField] private InputField _inputField;

    private Action<int> _onSelected;
    private Action<int, string> _onEdited;
    private int _index;

    private void Awake()
    {
        // Listeners are added once here, while the callbacks arrive in Init, so Init must run
        // before the player uses the row.
        _inputField.onEndEdit.AddListener(OnEndEdit);
        _selectButton.onClick.AddListener(SetCorrect);
    }

    public void Init(int index, Action<int> onSelected, Action<int, string> onEdited)
    {
        _index = index;
        _onSelected = onSelected;
        _onEdited = onEdited;
    }

    public void SetColor(Color color)
    {
        _buttonImage.color = color;
    }

    public void Clear(Color color)
    {
        _inputField.text = string.Empty;
        SetColor(color);
    }

    /// <summary>
    /// Brings back the select button hidden by SetCorrect.
    /// </summary>
    public void EnableSelection()
    {
        _selectButton.gameObject.SetActive(true);
    }

    public void OnEndEdit(string value)
    {
        _onEdited(_index, value);
    }

    private void SetCorrect()
    {
        _onSelected(_index);
        // Hidden once chosen; only EnableSelection shows it again.
        _selectButton.gameObject.SetActive(false);
    }
}
