/*
 * A question or answer text. SetText shows the text on the object's Text and reports it to
 * QuestionsManager.TextCounter: the question appears once its five texts have reported.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextGeneratorScript : MonoBehaviour
{
    public void SetText(string text)
    {
        GetComponent<Text>().text = text;
        QuestionsManager.TextCounter.Callback();
    }
}
