using System.Collections;
using System.Collections.Generic;
using IxnoTec.Lib;
using IxnoTec.Tutorial;
using UnityEngine;

/// <summary>
/// Logic of cat in lobby
/// </summary>
public class LobbyCatManager : MonoBehaviour
{
    public static LobbyCatManager Instance;
    /// <summary>
    /// Array of different versions of cat
    /// </summary>
    public GameObject[] CatVersions;
    /// <summary>
    /// Scroll of quotes
    /// </summary>
    public RectTransform QuotesHolder;
    /// <summary>
    /// List of welocoming quotes
    /// </summary>
    public List<GameObject> WelcomeQuotes;
    /// <summary>
    /// List of Repeatable quotes
    /// </summary>
    public List<GameObject> RepeatableQuotes;

    /// <summary>
    /// List of welocoming + repeatable quotes
    /// </summary>
    private List<GameObject> Quotes;
    /// <summary>
    /// Animator of quotes table
    /// </summary>
    private Animation quoteAnim;
    /// <summary>
    /// indicator of welcoming said, so cat and every person will say welcoming quote 1 time for all player
    /// </summary>
    static bool welcomeSaid = false;
    /// <summary>
    /// Index of cat from array for animatıons
    /// </summary>
    int catIdx = 0;
    /// <summary>
    /// Current quote index
    /// </summary>
    int currQuote = 0;

    /// <summary>
    /// Setting instance
    /// </summary>
    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Starting animation cycle
    /// </summary>
    void Start()
    {
        Quotes = new List<GameObject>();
        Quotes.AddRange(WelcomeQuotes);
        Quotes.AddRange(RepeatableQuotes);

        ActivateCat();
    }
    /// <summary>
    /// Activating cat
    /// </summary>
    public void ActivateCat()
    {
        if (!GamePrefs.LobbyTutorialEnded || !GamePrefs.AfterGameLobbyTutorialEnded || MonoSingleton<TutorialController>.Instance.IsActive()
            || string.IsNullOrEmpty(GamePrefs.PlayerName))
            return;

        quoteAnim = QuotesHolder.GetComponent<Animation>();
        currQuote = 0;
        catIdx = Random.Range(0, CatVersions.Length - (welcomeSaid ? 0 : 1));
        foreach (var ca in CatVersions)
        {
            ca.SetActive(false);
        }

        CatVersions[catIdx].SetActive(true);
        if (catIdx == 1)
        {
            QuotesHolder.anchorMin = new Vector2(0.075f, 0.325f);
            QuotesHolder.anchorMax = new Vector2(0.475f, 0.5f);
        }

        if (catIdx != 2) StartCoroutine("AnimationsCycle");
    }
    /// <summary>
    /// Changing quotes
    /// </summary>
    /// <param name="idx"></param>
    void SetNewQuote(int idx)
    {
        Quotes[currQuote].SetActive(false);
        currQuote = idx;
        Quotes[currQuote].SetActive(true);
    }

    /// <summary>
    /// Starts coroutine
    /// </summary>
    /// <returns></returns>
    IEnumerator AnimationsCycle()
    {
        if (!welcomeSaid)
        {
            welcomeSaid = true;
            SetNewQuote(Random.Range(2, 10));
        }
        else
        {
            //For skipping quotes of welcomaing + intro animation
            SetNewQuote(Random.Range(10, 37));
        }

        AnimateQuote();

        while (true)
        {
            yield return new WaitForSeconds(60);
            SetNewQuote(Random.Range(10, 37));
            AnimateQuote();
        }
    }
    /// <summary>
    /// Applying animation on cat and quotes table
    /// </summary>
    void AnimateQuote()
    {
        var catSit = CatVersions[catIdx].GetComponent<CatSitController>();
        if (catSit)
        {
            catSit.AnimateQuate();
        }

        quoteAnim.Play();
    }

}
