using UnityEngine;

public abstract class ClientGameManager : MonoBehaviour
{
    public static ClientGameManager Instance;

    public virtual void InitialSetup(int[] categories, int side)
    {
        CategoriesManager.Instance.InitialSetup(categories, side);
    }

    public virtual void StartNextRound(string[] currentQuestion, int nextCategory)
    {
        GameManager.Instance.StartNextRound(currentQuestion, nextCategory);
    }

    // Only a game server has to hear of a used booster; CategoriesManager already shows a category booster
    public virtual void PlayerUsedBooster(int playerIdx, int slotIdx, int boosterIndex)
    {
    }

    public virtual void StartFinishRound(int answerIndex)
    {
        FinishRound();
    }

    public virtual void FinishRound()
    {
        StartCoroutine(GameManager.FinishRound());
    }

    public virtual void FinishGame(int resultIndex, int reward)
    {
    }
}
