/*
 * Holds one player's side of the duel: name and avatar, emotes, points and booster slots.
 * PlayersManager calls Init, calls RoundReset each round and triggers the booster reactions. Those
 * reactions multiply a per-round multiplier, which sets the gain shown and added on a correct
 * answer. For an AI player, SetAI adds a PlayerAIScript that reads and spends these slots and
 * answers each round. Emotes and the emote panel share emoteBlock so they do not overlap, and the
 * primary player's emotes in multiplayer are also sent over the network.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using IxnoTec.Lib.Util;


[RequireComponent(typeof(Image))]
public class PlayerScript : MonoBehaviour
{
    /// <summary>
    /// The opponent's script, used to trigger an AI greeting reply.
    /// </summary>
    public PlayerScript OtherPlayer;

    //Nickname&Avatar
    [Header("Nickname & Avatar")]
    public Text PlayerNameText;
    public Image Avatar;

    //Emotes
    [Header("Emotes")]
    public Sprite[] EmoteSprites;
    public Animation EmoteAnimation;
    public Animation EmotePanelAnimation;
    public Image EmoteImage;
    /// <summary>
    /// While true, the panel cannot be toggled and AI emotes are skipped.
    /// </summary>
    private bool emoteBlock = false;
    /// <summary>
    /// Lets an AI greet at most once.
    /// </summary>
    private bool greeted = false;

    //Point&Progress
    [Header("Points")]
    public TextAnimatorScript PointsGainAnimator;
    public Color Green, Red;
    public PlayerProgressScript ProgressMeter;
    public int Points = 0;
    public Text PointsText;

    //Indexes
    [Header("Indexes")]
    public int PlayerIndex;
    public bool IsAI;

    /// <summary>
    /// Only the primary player's booster slots are loaded from the saved equipment; for other
    /// players they stay false unless set later.
    /// </summary>
    public bool IsPrimary;
    
    private PlayerAIScript AI;

    //Inventory
    public Image AnimationContainer;
    public GameObject[] Boosters;
    /// <summary>
    /// Slots 0 to 2 hold action boosters and slots 3 to 5 hold category boosters.
    /// </summary>
    private bool[] boosterAvaliable = new bool[6];

    //Points
    private int pointsGain = 0;
    private const int points_base = 12;

    /// <summary>
    /// Product of this round's booster multipliers, reset to 1 by RoundReset.
    /// </summary>
    private float pointsMult = 1;

    private const int max_name_length = 20;


    //Booster settings
    private const float booster_debuff = 0.75f;

    //Animation
    private const float emote_panel_time = 5f;
    private const float emote_block_time = 3f;

    public enum EmoteType
    {
        Greet,
        Draw,
        Won,
        Lost,
        Random,
    }

    private const float emote_draw_chance = 0.5f;
    private const float emote_win_chance = 0.8f;
    private const float emote_lose_chance = 0.8f;
    private const float emote_random_chance = 0.95f;

    public void Init(bool IsAI, string playerName, string avatarName)
    {
        this.IsAI = IsAI;
        if (!IsAI)
        {
            Avatar.sprite = AvatarManager.Instance.GetAvatar(avatarName).Image;
            // Names longer than 20 characters are cut to their first 20.
            PlayerNameText.text = playerName.Length <= max_name_length ? playerName : playerName.Substring(0, max_name_length);

            if (IsPrimary)
            {
                // The first six saved equipment entries; -1 means an empty slot.
                int[] equipment = new int[6];
                System.Array.Copy(GamePrefs.Equipment, equipment, 6);

                //Booster status
                for (int i = 0; i < 3; i++)
                {
                    // A slot is usable only if it is equipped and its booster count is above zero.
                    boosterAvaliable[i] = equipment[i] > -1 && GamePrefs.ActionBoosters[equipment[i]] > 0;
                }

                for (int i = 3; i < 6; i++)
                {
                    boosterAvaliable[i] = equipment[i] > -1 && GamePrefs.CategoryBoosters[equipment[i]] > 0;
                }
            }
        }
    }

    public void SetAI(int[] categoryBoosters, int categoriesNum, bool isTutorial)
    {
        AI = this.gameObject.AddComponent<PlayerAIScript>();
        AI.Init(this, categoryBoosters, categoriesNum, isTutorial);
    }

    public void IsAnswerCorrect(bool correct)
    {
        if (correct)
        {
            Points += pointsGain;
            PointsText.text = Points.ToString();

            PointsGainAnimator.Transition(Vector2.up * 0.25f, new Color(Green.r, Green.g, Green.b, 0f), 1.5f, -2f);
        }
        else
        {
            PointsGainAnimator.Transition(Vector2.down * 0.12f, new Color(Red.r, Red.g, Red.b, 0f), 1f, -2f);
        }

        ProgressMeter.AddAnswer(correct);
    }

    public void RoundReset()
    {
        pointsMult = 1;
        SetGainText();
        PointsGainAnimator.TransitionToBase();

        // AI is set only by SetAI, so an IsAI player needs SetAI before its first round.
        if (IsAI) StartCoroutine(AI.AnswerProcess());
    }
    public void RoundPointsMultiply(float mult)
    {
        pointsMult *= mult;
        SetGainText();
    }
    private void SetGainText()
    {
        // The cast truncates toward zero, e.g. 1.25 * 0.75 * 12 = 11.25 shows +11, and scissors
        // alone give +6.
        pointsGain = (int)(pointsMult * points_base);
        PointsGainAnimator.SetText("+" + pointsGain);
    }


    /// <summary>
    /// booster_debuff also serves as the 0.75 s pause between the two text transitions.
    /// </summary>
    private IEnumerator DoubleTextTransition(Color textColor, float size)
    {
        PointsGainAnimator.Transition(Vector2.zero, textColor, size, -1.333f);

        yield return new WaitForSeconds(booster_debuff);

        PointsGainAnimator.Transition(Vector2.zero, textColor, size, 1.333f);

        yield break;
    }

    //Emote routine
    public void ShowEmotesPanel()
    {
        if (emoteBlock) return;

        emoteBlock = true;
        // Blocks repeated taps for 0.5 s (3 / 6).
        Invoke("EmoteUnlock", emote_block_time / 6);
        // A pending hide means the panel is open, so a second tap closes it at once; otherwise it
        // opens and closes itself after 5 seconds.
        if (IsInvoking("HideEmotesPanel"))
        {
            CancelInvoke("HideEmotesPanel");
            HideEmotesPanel();
        }
        else
        {
            EmotePanelAnimation.Play("Emote Panel Show");
            Invoke("HideEmotesPanel", emote_panel_time);
        }
    }

    void HideEmotesPanel()
    {
        EmotePanelAnimation.Play("Emote Panel Hide");
    }

    public void Emote(int emoteIndex)
    {
        StartCoroutine(this.PlayEmote(emoteIndex));
    }

    private IEnumerator PlayEmote(int emoteIndex)
    {
        emoteBlock = true;

        // Skipped when no panel animation is assigned.
        if (EmotePanelAnimation)
        {
            CancelInvoke("HideEmotesPanel");
            HideEmotesPanel();
        }

        EmoteImage.sprite = EmoteSprites[emoteIndex];
        EmoteAnimation.Play();
        
        // The primary multiplayer player sends the emote to the opponent and stays blocked for 3
        // seconds.
        if(IsPrimary && GameManager.IsMultiplayer)
        {
            QuizNetworkManager.LocalPlayer.SendData("Emote", emoteIndex.ToString());
            
            yield return new WaitForSeconds(emote_block_time);
        }
        else//Responce
        {
            // A greeting to an AI opponent is answered after 1.5 s and keeps this player blocked
            // for 3 s in all; other emotes unlock at once.
            if (emoteIndex == 0 && OtherPlayer.IsAI)
            {
                yield return new WaitForSeconds(1.5f);
                OtherPlayer.AIEmote(EmoteType.Greet);
                yield return new WaitForSeconds(1.5f);
            }
        }

        EmoteUnlock();
    }

    private void EmoteUnlock()
    {
        emoteBlock = false;
    }

    //AI emotes
    public void AIEmote(EmoteType emote)
    {
        // The AI's own block is checked, so an AI emote never starts while its previous one holds
        // the block.
        if (!IsAI || emoteBlock) return;

        switch (emote)
        {
            //Greet
            case EmoteType.Greet:
                if (!greeted)
                {
                    Emote(0);
                    greeted = true;
                }
                break;

            //Draw
            case EmoteType.Draw:
                // Random.value above 0.5 gives about a 50% chance; Won and Lost use 0.8 for about
                // 20%, and Random uses 0.95 for about 5%.
                if (Random.value > emote_draw_chance) Emote(1);
                break;

            //Win
            case EmoteType.Won:
                if (Random.value > emote_win_chance) Emote(Random.value > 0.5f ? 2 : 3);
                break;

            //Lost
            case EmoteType.Lost:
                if (Random.value > emote_lose_chance) Emote(Random.value > 0.5f ? 4 : 5);
                break;

            //Random
            case EmoteType.Random:
                // The integer Range excludes 6, so any emote from 1 to 5 but never the greeting.
                if (Random.value > emote_random_chance) Emote(Random.Range(1, 6));
                break;

        }
    }

    //Booster avaliablity
    public bool IsBoosterAvaliable(int idx)
    {
        return boosterAvaliable[idx];
    }

    public void SetBoosterStatus(bool status, bool affectAll, int slotIdx = -1)
    {
        // affectAll sets all six slots; otherwise only slotIdx changes, and the default -1 changes
        // nothing.
        if (affectAll)
        {
            for (int i = 0; i < 6; i++)
            {
                boosterAvaliable[i] = status;
            }
        }
        else
        {
            if (slotIdx != -1) boosterAvaliable[slotIdx] = status;
        }
    }

    //Booster reactions
    public void BuffReaction(float multiplier)
    {
        RoundPointsMultiply(multiplier);
        StartCoroutine(this.DoubleTextTransition(Green, 1.25f));
    }

    public void BombReaction(bool decreaseReward, bool disableAnswers)
    {
        if (decreaseReward)
        {
            RoundPointsMultiply(booster_debuff);
            StartCoroutine(this.DoubleTextTransition(Red, 1.25f));
        }

        // Half the answers are disabled after the same 0.75 s delay as the text flash.
        if (disableAnswers) Invoke("AnswersBombReaction", booster_debuff);
    }
    private void AnswersBombReaction()
    {
        QuestionsManager.Instance.DisableHalfOfQuestions();
    }

    public void BinocularsReaction()
    {
        QuestionsManager.Instance.Spy();
    }

    public void ScissorsReaction()
    {
        // Halves this round's gain, e.g. 12 becomes 6.
        RoundPointsMultiply(0.5f);
        StartCoroutine(this.DoubleTextTransition(Red, 1.25f));
    }

    public void DistractorUsed(int idx)
    {
        QuestionsManager.Instance.AddAttempt(PlayerIndex);
    }

    public void DistractorReaction(bool decreaseReward)
    {
        if (decreaseReward)
        {
            RoundPointsMultiply(booster_debuff);
            StartCoroutine(this.DoubleTextTransition(Red, 1.25f));
        }
    }
}
