/*
 * Runs a game against the AI. Start sets itself up as the round manager, sets up players for a
 * local game and starts the tutorial on the first game. It then asks the master for the categories
 * and AI boosters, and requests each round's question. Any request error aborts the game.
 */
using Barebones.MasterServer;
using IxnoTec.Lib;
using IxnoTec.Tutorial;

public class ClientSingleplayerManager : ClientGameManager
{
    void Start()
    {
        // Set first, since RequestQuestion's callback reaches this manager through Instance.
        Instance = this;

        PlayersManager.Init(false);

        if (!GamePrefs.GameTutorialEnded)
            MonoSingleton<TutorialController>.Instance.StartTutorial();

        Msf.Client.UserModule.RequestSingleplayerInit((packet, error) =>
        {
            if (error != null)
            {
                GameManager.AbortGame(error);
                return;
            }

            CategoriesStore.Init(packet.CategoriesList);
            InitialSetup(packet.InitCategories, packet.CategorySide);
            PlayersManager.SetAI(packet.AIBoosters, packet.CategoriesList.Count);

            RequestQuestion();
        });
    }

    public static void RequestQuestion()
    {
        // The first round asks in the middle category, every next one in the category that UpdateCategories moves there
        int categoryIdx = GameManager.RoundsFinished == 0 ? CategoriesManager.CurrentCategoryIndex() : CategoriesManager.NextCategoryIndex();

        Msf.Client.UserModule.RequestSingleplayerQuestion(categoryIdx, (packet, error) =>
        {
            if (error != null)
            {
                GameManager.AbortGame(error);
                return;
            }

            // Packs the round in this order: question text, correct index as a string, then the
            // four answers.
            string[] question = { packet.Question, packet.CorrectIdx.ToString(), packet.Answers[0], packet.Answers[1], packet.Answers[2], packet.Answers[3] };
            Instance.StartNextRound(question, packet.NextCategoryIdx);
        });
    }
}
