/// <summary>
/// Indexes of HomeManager.StatisticsTexts
/// </summary>
public enum StatisticsElements
{
    QUESTIONS_ANSWERED,
    QUESTION_WIN,
    QUESTION_LOOSE,
    TOTAL_CORRECT,
    TOTAL_INCORRECT,
    MAX_MENT,
    MIN_MENT,
    SUGGESTED_QUESTIONS
}
