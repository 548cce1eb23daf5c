/*
 * Drives one answer option panel in a question round. Start caches the components under the first
 * child, and every other method depends on those cached fields. RoundReset restores the rotation,
 * anchors, color and both markers each round. SetText fills the text and starts the opening
 * animation after a delay. Color changes show an enemy pick or the correct or wrong result, and
 * the two triangle markers show which player chose the answer. A press forwards AnswerIndex to
 * QuestionsManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnswerPanelScript : MonoBehaviour
{
    public int AnswerIndex;
    private Animation anim;
    private CanvasGroup panelGroup;
    private Button button;
    private Image buttonImage;
    private RectTransform panelRT, text_RT;

    public Color BaseColor, CorrectColor, WrongColor, EnemySelectedColor;
    private GameObject[] triangles;

    public TextGeneratorScript AnswerText;
    
    private void Start()
    {
        // The first child must hold the Button and Image at child 0, the two triangle markers at
        // children 1 and 2, and the text RectTransform at child 3.
        Transform child = transform.GetChild(0);
        
        anim = child.GetComponent<Animation>();
        panelRT = child.GetComponent<RectTransform>();
        panelGroup = child.GetComponent<CanvasGroup>();
        button = child.GetChild(0).GetComponent<Button>();
        buttonImage = button.GetComponent<Image>();
        triangles = new[] { child.GetChild(1).gameObject, child.GetChild(2).gameObject };
        text_RT = child.GetChild(3).GetComponent<RectTransform>();
    }

    public void RoundReset()
    {
        // The panel is left rotated 90 degrees on X until an animation turns it back. Its anchors
        // are stretched again to fill the parent.
        panelRT.localEulerAngles = Vector3.right * 90f;
        panelRT.anchorMin = Vector2.zero;
        panelRT.anchorMax = Vector2.one;
        buttonImage.color = BaseColor;
        panelGroup.alpha = 1.0f;
        SetTriangles(0, false);
        SetTriangles(1, false);
    }

    public void MoveText(bool up)
    {
        // Text is moved only while the button is interactable. Choosing up raises both vertical
        // anchors by 0.05 of the parent height, so the bottom goes from 0.25 to 0.3 and the top
        // from 0.75 to 0.8.
        if (IsInteractable())
        {
            text_RT.anchorMin = new Vector2(0.135f, up ? 0.3f : 0.25f);
            text_RT.anchorMax = new Vector2(0.865f, up ? 0.8f : 0.75f);
        }
    }

    public void SetActive(bool active)
    {
        button.interactable = active;
    }

    public void SetTriangles(int idx, bool active)
    {
        triangles[idx].SetActive(active);
    }

    public void EnemySelected()
    {
        buttonImage.color = EnemySelectedColor;
    }
    
    public void SetText(string txt, float delay)
    {
        AnswerText.SetText(txt);
        
        // Invoke looks the method up by its name string, so renaming OpeningAnimation stops the
        // delayed call without any compile error. The delay is in seconds.
        Invoke("OpeningAnimation", delay);
    }

    public void ShowColor(bool IsCorrect)
    {
        buttonImage.color = IsCorrect ? CorrectColor : WrongColor;
    }

    #region Animations
    
    private void OpeningAnimation()
    {
        anim.Play("Answer Opening Animation");
    }
    
    public void BombDisable()
    {
        SetActive(false);
        anim.Play("Answer Bomb Animation");
    }
    
    #endregion

    public bool IsInteractable()
    {
        return button.interactable;
    }

    public bool Player1Answered()
    {
        // Triangle 0 is the first player's marker, so its active state tells whether player 1
        // picked this answer.
        return triangles[0].activeSelf;
    }

    public void Pressed()
    {
        QuestionsManager.Instance.AnswerPressed(AnswerIndex);
    }
}
