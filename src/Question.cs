/// <summary>
/// Question of a round with its four answers
/// </summary>
public class Question
{
    public string QuestionText;
    public int CorrectAnswer;
    public string[] Answers;
}
