/*
 * Simulates the singleplayer opponent. Init gives it an avatar, name, booster slots and a random
 * knowledge value per category; in the tutorial knowledge stays zero and every booster is
 * disabled. Each round, PlayerScript.RoundReset runs AnswerProcess. It waits, may use one action
 * booster and one category booster, waits again, and then answers correctly with a probability
 * equal to its knowledge of the current category.
 */
using UnityEngine;
using System.Collections;

public class PlayerAIScript : MonoBehaviour
{
    private PlayerScript master;

    /// <summary>
    /// Chance of answering correctly per category index, drawn from 0.25 to 0.9 outside the
    /// tutorial.
    /// </summary>
    private float[] knowledge;
    /// <summary>
    /// Category indices for booster slots 3 to 5.
    /// </summary>
    private int[] categoryBoosters;     //towards three dominating category boosters

    private const float greetingChance = 0.3f;

    public void Init(PlayerScript master, int[] categoryBoosters, int categoriesNum, bool isTutorial)
    {
        this.master = master;
        knowledge = new float[categoriesNum];

        if (isTutorial)
        {
            master.SetBoosterStatus(false, true);

            master.Avatar.sprite = AvatarManager.Instance.AvatarsStore.LevRomanovAvatar.Image;
            master.PlayerNameText.text = PlayersManager.Instance.NamesStore.LevRomanovName();
        }
        else
        {
            // In the tutorial this stays null; the disabled boosters stop AnswerProcess from
            // indexing it.
            this.categoryBoosters = new[] { categoryBoosters[0], categoryBoosters[1], categoryBoosters[2] };

            master.SetBoosterStatus(true, true);

            //setting random avatar and nickname
            master.Avatar.sprite = AvatarManager.Instance.GetRandomAvatar().Image;
            master.PlayerNameText.text = PlayersManager.Instance.NamesStore.GetRandomName();

            //setting knowladge in catecories
            for (int i = 0; i < categoriesNum; i++) knowledge[i] = Random.Range(0.25f, 0.9f);
        }

        if (Random.value < greetingChance) master.AIEmote(PlayerScript.EmoteType.Greet);
    }

    public IEnumerator AnswerProcess()
    {
        yield return new WaitForSeconds(Random.Range(2.5f, 4.5f));

        //Question
        int answerIndex;
        float chance = knowledge[CategoriesManager.CurrentCategoryIndex()];
        // At most one action booster is used per round, picked by knowledge band: 0.7 and above
        // uses slot 0, above 0.25 up to 0.5 uses slot 1, and 0.25 or below uses slot 2.
        if (master.IsBoosterAvaliable(0) && chance >= 0.7f)
        {
            master.SetBoosterStatus(false, false, 0);
            PlayersManager.AddEnemyAnimation(EquipmentList.Button);
        }
        else if (master.IsBoosterAvaliable(1) && 0.25f < chance && chance <= 0.5f)
        {
            // Slot 1 raises the chance, e.g. 0.5 becomes 1.5 / 2 = 0.75 and 0.3 becomes 0.9 / 1.6,
            // about 0.56.
            chance = 3f * chance / (2 * chance + 1);
            master.SetBoosterStatus(false, false, 1);
            PlayersManager.AddEnemyAnimation(EquipmentList.Bomb);
        }
        else if (master.IsBoosterAvaliable(2) && chance <= 0.25f)
        {
            master.SetBoosterStatus(false, false, 2);
            PlayersManager.AddEnemyAnimation(EquipmentList.Scissors);
        }

        //Category booster
        float currKnowledge = knowledge[CategoriesManager.RightCategoryIndex()];
        float maxKnowledge = 0;
        int maxIndex = -1;
        // Finds the available category booster whose category the AI knows best; it is used only
        // when that knowledge beats its knowledge of RightCategoryIndex by more than 0.3.
        for (int i = 0; i < 3; i++)
        {
            if (master.IsBoosterAvaliable(i + 3) && knowledge[categoryBoosters[i]] > maxKnowledge)
            {
                maxKnowledge = knowledge[categoryBoosters[maxIndex = i]];
            }
        }

        if (maxIndex != -1 && maxKnowledge > currKnowledge + greetingChance)
        {
            master.SetBoosterStatus(false, false, maxIndex + 3);
            BoostersManager.Instance.OtherPlayerUsedBooster(maxIndex + 3, categoryBoosters[maxIndex]);
        }

        yield return new WaitForSeconds(Random.Range(2.5f, 4.5f));

        // The integer Random.Range excludes 4, so a wrong answer is drawn from indices 0 to 3
        // again and again until it differs from the correct one.
        if (Random.value > chance)
        {
            do
            {
                answerIndex = Random.Range(0, 4);
            }
            while(answerIndex == QuestionsManager.CorrectIndex);
        }
        else
        {
            answerIndex = QuestionsManager.CorrectIndex;
        }

        master.AIEmote(PlayerScript.EmoteType.Random);
        QuestionsManager.Instance.PlayerAnswer(2, answerIndex);
    }
}
