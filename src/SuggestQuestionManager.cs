/*
 * Form where a user proposes a question: question text, answers, the correct answer, and a
 * category chosen on a looping carousel of 12 icons. Each edit revalidates the form and toggles
 * the send button. The send button only opens a confirm window. SendQuestion submits to the
 * server, and OnSended clears the form on success. Category names come from CategoriesStore,
 * either right away or through its initialization event. The carousel maps a scroll position over
 * 13 steps to a category, wraps at both ends, and shows the previous, current and next icons.
 */
using IxnoTec.Server.Modules;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SuggestQuestionManager : MonoBehaviour
{
    public Sprite[] IconSprites;

    /// <summary>
    /// Maximum lengths for the question and for each answer, enforced in ValidateProposedQuestion.
    /// </summary>
    private const int QUESTION_MAX_LENGTH = 150;
    private const int ANSWER_MAX_LENGTH = 50;

    [SerializeField]
    private Image[] _categoriesIcons;
    [SerializeField]
    private ScrollRect _categoriesScroll;
    [SerializeField]
    private Text _categoryText;

    [SerializeField]
    private SuggestQuestionAnswerScript[] _answers;

    [SerializeField]
    private Color _basicColor;
    [SerializeField]
    private Color _selectedColor;

    [SerializeField]
    private InputField _questionDesctiptionInputField;
    [SerializeField]
    private Button _sendButton;

    [SerializeField]
    private GameObject _confirmWindow;
    [SerializeField]
    private GameObject _responseWindow;

    /// <summary>
    /// scroll_pos caches the normalized scroll position. scroll_idx is the nearest step, 0 to 13,
    /// as computed by CurrentIdx.
    /// </summary>
    private float scroll_pos;
    private int scroll_idx;

    private RectTransform[] CategoriesRTs;
    
    string[] _categoryNames;
    
    private string[]    _answersDescriptions;
    private string      _questionDescription;
    private int         _rightIndex;
    private int         _caregoryIndex;



    private void Awake()
    {
        _answersDescriptions = new string[_answers.Length];
        _questionDescription = string.Empty;

        // -1 means no correct answer has been chosen, which keeps sending disabled.
        _rightIndex = -1;
        _caregoryIndex = 0;

        _questionDesctiptionInputField.onEndEdit.AddListener(QuestionDescriptionChanged);

        for(int i = 0; i < _answers.Length; i++)
        {
            // Each answer widget gets its index and callbacks for being selected and for text
            // changes.
            _answers[i].Init(i, SelectAnswer, AnswerDescriptionsChanged);
        }

        // The event subscription is removed again in OnDestroy.
        if (CategoriesStore.IsInitialized())
        {
            OnCategoriesInited();
        }
        else
        {
            CategoriesStore.OnCategoriesInitialized += OnCategoriesInited;
        }

        _sendButton.onClick.AddListener(OnSendClick);
    }

    private void Start()
    {
        scroll_pos = this._categoriesScroll.horizontalNormalizedPosition;
        scroll_idx = this.CurrentIdx();

        this.CategoriesRTs = new RectTransform[3];

        for (int i = 0; i < 3; i++)
        {
            this.CategoriesRTs[i] = this._categoriesIcons[i].GetComponent<RectTransform>();
        }

        for (int i = 0; i < 3; i++)
        {
            // Slot i shows category scroll_idx + i - 1. For scroll_idx 0 the slots show 11, 0 and
            // 1, because SetIconSprite wraps the index.
            this.SetIconSprite(i, scroll_idx + i - 1);
        }

        if (_categoryNames != null)
        {
            // Steps 12 and 13 wrap to categories 0 and 1. For example, (12 + 12) % 12 = 0.
            _categoryText.text = _categoryNames[(scroll_idx + 12) % 12];
        }
    }

    /// <summary>
    /// Wraps the scroll position, updates the icons and the category when the nearest step changes,
    /// then animates the three slots by how far the position is from that step.
    /// </summary>
    public void UpdateScroll()
        {
            // Jumping from 0 to 12/13 lands on step 12, which is category 0, the same as step 0.
            // Jumping from 1 to 1/13 lands on step 1, category 1, the same as step 13. The loop
            // therefore shows no visible jump.
            if (this._categoriesScroll.horizontalNormalizedPosition <= 0f)
            {
                this._categoriesScroll.horizontalNormalizedPosition = 12f / 13f;
            }
            else if (this._categoriesScroll.horizontalNormalizedPosition >= 1f)
            {
                this._categoriesScroll.horizontalNormalizedPosition = 1f / 13f;
            }
            this.scroll_pos = this._categoriesScroll.horizontalNormalizedPosition;
            if (this.CurrentIdx() != this.scroll_idx)
            {
                this.scroll_idx = this.CurrentIdx();
                for (int i = 0; i < 3; i++)
                {
                    this.SetIconSprite(i, this.scroll_idx + i - 1);
                }
                int idx = ((this.scroll_idx + 12) % 12);

                CategodyIndexChanged(idx);

                _categoryText.text = _categoryNames[idx];
            }
            // CurrentIdx rounds, so |scroll_idx - 13 × scroll_pos| is at most 0.5, which keeps
            // offset between -1 and 1. A quarter step before the index gives offset 0.5.
            float offset = 2f * (this.scroll_idx - 13f * this.scroll_pos);
            // The center icon shrinks from full size to 0.75 as the position moves away from its
            // step.
            this.CategoriesRTs[1].localScale = Vector3.one * Mathf.Lerp(1f, 0.75f, Mathf.Abs(offset));
            // Positive offset slides every slot right. The left icon grows toward the center
            // anchors, the center moves right, and the right icon shrinks to nothing by offset
            // 2/3.
            if (offset > 0f)
            {
                this.CategoriesRTs[0].localScale = Vector3.one * Mathf.Lerp(0.75f, 1f, offset);
                this.CategoriesRTs[0].anchorMin = new Vector2(Mathf.Lerp(0f, 0.333300012f, offset), 0f);
                this.CategoriesRTs[0].anchorMax = new Vector2(Mathf.Lerp(0.333300012f, 0.6666f, offset), 1f);
                this.CategoriesRTs[1].anchorMin = new Vector2(Mathf.Lerp(0.333300012f, 0.6666f, offset), 0f);
                this.CategoriesRTs[1].anchorMax = new Vector2(Mathf.Lerp(0.6666f, 1f, offset), 1f);
                this.CategoriesRTs[2].localScale = Vector3.one * Mathf.Lerp(0.75f, 0f, 1.5f * offset);
                this.CategoriesRTs[2].anchorMin = new Vector2(0.6666f, 0f);
                this.CategoriesRTs[2].anchorMax = new Vector2(1f, 1f);
                return;
            }
            // Negative offset mirrors this: slots slide left, the right icon grows into the center
            // and the left icon vanishes.
            offset = -offset;
            this.CategoriesRTs[0].localScale = Vector3.one * Mathf.Lerp(0.75f, 0f, 1.5f * offset);
            this.CategoriesRTs[0].anchorMin = new Vector2(0f, 0f);
            this.CategoriesRTs[0].anchorMax = new Vector2(0.333300012f, 1f);
            this.CategoriesRTs[1].anchorMin = new Vector2(Mathf.Lerp(0.333300012f, 0f, offset), 0f);
            this.CategoriesRTs[1].anchorMax = new Vector2(Mathf.Lerp(0.6666f, 0.333300012f, offset), 1f);
            this.CategoriesRTs[2].localScale = Vector3.one * Mathf.Lerp(0.75f, 1f, offset);
            this.CategoriesRTs[2].anchorMin = new Vector2(Mathf.Lerp(0.6666f, 0.333300012f, offset), 0f);
            this.CategoriesRTs[2].anchorMax = new Vector2(Mathf.Lerp(1f, 0.6666f, offset), 1f);
        }

    /// <summary>
    /// Trims the answers in place and stops at the first empty one. An empty answer or an empty
    /// question disables the button and sends nothing. Otherwise the category name is mapped to its
    /// id, and OnSended receives the outcome.
    /// </summary>
    public void SendQuestion()
    {
        //answers validation
        bool emptyAnswers = false;

        int a;
        for(a = 0; a < _answersDescriptions.Length; a++)
        {
            _answersDescriptions[a] = _answersDescriptions[a].Trim();

            if(string.IsNullOrEmpty(_answersDescriptions[a]))
            {
                emptyAnswers = true;
                break;
            }
        }

        string question = _questionDescription.Trim();
        
        if(emptyAnswers || string.IsNullOrEmpty(question))
        {
            _sendButton.interactable = false;
            return;
        }

        Barebones.MasterServer.Msf.Client.UserModule.SendQuestionFromUser(
            GamePrefs.UserId, 
            question, 
            _answersDescriptions, 
            CategoriesStore.GetIdByName(_categoryNames[_caregoryIndex]), 
            _rightIndex, 
            OnSended);
    }

    private int CurrentIdx()
    {
        // Rounds to the nearest of 14 steps. A position of 0.5 gives 6.5 + 0.5 = 7, which becomes
        // step 7.
        return Mathf.Clamp((int)(this.scroll_pos * 13f + 0.5f), 0, 13);
    }

    private void SetIconSprite(int icon_idx, int cat_idx)
    {
        // The wrap maps -1 to 11 and 12 to 0, so IconSprites needs 12 entries.
        this._categoriesIcons[icon_idx].sprite = this.IconSprites[(cat_idx + 12) % 12];
    }

    /// <summary>
    /// Highlights the chosen answer. Every other answer gets the basic color and can be selected
    /// again.
    /// </summary>
    private void SelectAnswer(int index)
    {
        _rightIndex = index;

        for (int i = 0; i < _answers.Length; i++)
        {
            if (i == index)
            {
                _answers[i].SetColor(_selectedColor);
            }
            else
            {
                _answers[i].SetColor(_basicColor);
                _answers[i].EnableSelection();
            }
        }

        ValidateProposedQuestion();
    }

    private void AnswerDescriptionsChanged(int index, string value)
    {
        _answersDescriptions[index] = value;
        ValidateProposedQuestion();
    }

    private void QuestionDescriptionChanged(string value)
    {
        _questionDescription = value;
        ValidateProposedQuestion();
    }

    private void CategodyIndexChanged(int index)
    {
        _caregoryIndex = index;
        ValidateProposedQuestion();
    }

    /// <summary>
    /// Enables the send button only when the question and every answer are non-empty and within
    /// their length limits, a correct answer is chosen, and the category index is in range. Returns
    /// the resulting button state.
    /// </summary>
    private bool ValidateProposedQuestion()
    {
        bool answerOk = true;

        for (int i = 0; i < _answersDescriptions.Length; i++)
        {
            if(string.IsNullOrEmpty(_answersDescriptions[i]) 
                || _answersDescriptions[i].Length > ANSWER_MAX_LENGTH)
            {
                answerOk = false;
                break;
            }
        }

        if(    !string.IsNullOrEmpty(_questionDescription)
            && _questionDescription.Length <= QUESTION_MAX_LENGTH
            && _rightIndex >= 0
            && _rightIndex < _answers.Length
            && answerOk != false
            && _caregoryIndex >= 0
            && _caregoryIndex <= _categoryNames.Length)
        {
            _sendButton.interactable = true;
        }
        else
        {
            _sendButton.interactable = false;
        }

        return _sendButton.interactable;
    }

    /// <summary>
    /// Revalidates before opening the confirm window, in case the button's state is stale.
    /// </summary>
    private void OnSendClick()
    {
        if(!ValidateProposedQuestion())
        {
            return;
        }

        _confirmWindow.SetActive(true);
    }

    /// <summary>
    /// A null error means success. On failure the confirm window closes but the form is kept, so
    /// the user can retry.
    /// </summary>
    private void OnSended(string error)
    {
        if(error != null)
        {
            Debug.LogError(error);
            _confirmWindow.SetActive(false);
            return;
        }

        _confirmWindow.SetActive(false);
        _responseWindow.SetActive(true);

        //erase all data
        _questionDesctiptionInputField.text = _questionDescription = string.Empty;
        _rightIndex = -1;
        for(int i = 0; i < _answers.Length; i++)
        {
            _answersDescriptions[i] = string.Empty;
            _answers[i].Clear(_basicColor);
            _answers[i].EnableSelection();
        }
    }

    private void OnDestroy()
    {
        CategoriesStore.OnCategoriesInitialized -= OnCategoriesInited;
    }

    /// <summary>
    /// Only stores the names. The category label updates on the next Start or the next category
    /// change.
    /// </summary>
    private void OnCategoriesInited()
    {
        _categoryNames = CategoriesStore.GetAllNames();
    }
}
