/*
 * Links the two players and plays booster effects in order. Init and SetAI set up Player1 from
 * match data, and Player2 as a remote player or the AI. NewRound resets both players each round.
 * Boosters wait in two static queues: one for effects shown on the main view and one for the
 * opponent's avatar. Each queue plays one item at a time. It applies the item's point or answer
 * effect on start and shows its animation. When a timer ends, it clears its busy flag and takes
 * the next item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using IxnoTec.Lib;
using IxnoTec.Lib.Util;

public class PlayersManager : MonoBehaviour
{
    public static PlayersManager Instance;

    public PlayerScript Player1;
    public PlayerScript Player2;

    [SerializeField]
    public AINamesStore NamesStore;

    //Animations
    [Header("Animations")]
    public Animator[] MainAnimations;
    public CanvasGroup EnemyAvatarCanvas;
    public Image[] EnemyBoosters;

    /// <summary>
    /// These are static, so Awake recreates the queues and clears the flags; otherwise items and
    /// busy flags from a previous scene would carry over.
    /// </summary>
    private static Queue<EquipmentList> theseAnimations, enemyAnimations;
    private static bool thisPlayed = false, enemyPlayed = false;

    void Awake()
    {
        Instance = this;

        theseAnimations = new Queue<EquipmentList>();
        enemyAnimations = new Queue<EquipmentList>();
        thisPlayed = enemyPlayed = false;
    }

    public static void Init(bool isMultiplayer)
    {
        Instance.Player1.Init(false, MatchDataScript.Instance.PlayerName, MatchDataScript.Instance.PlayerAvatarName);

        if (isMultiplayer)
        {
            Instance.Player2.Init(false, MatchDataScript.Instance.OpponentName, MatchDataScript.Instance.OpponentAvatarName);
        }
        else
        {
            Instance.Player2.Init(true, null, null);
        }
    }

    public static void SetAI(int[] AIBoosters, int categoriesNum)
    {
        // The AI runs in tutorial mode until the game tutorial has ended.
        Instance.Player2.SetAI(AIBoosters, categoriesNum, !GamePrefs.GameTutorialEnded);
    }
    
    public static void NewRound()
    {
        Instance.Player1.RoundReset();
        Instance.Player2.RoundReset();
    }
    
    public void AddMainAnimation(EquipmentList type)
    {
        // The sound below plays on enqueue, even when the animation waits behind others.
        theseAnimations.Enqueue(type);

        switch (type)
        {
            case EquipmentList.Button:
            case EquipmentList.Sock:
            case EquipmentList.Underwear:
                SoundsManager.Instance.PlaySound("Button Sound");
                break;
            case EquipmentList.Bomb:
            case EquipmentList.SuperBomb:
                SoundsManager.Instance.PlaySound("Bomb Sound");
                break;
            case EquipmentList.Binocular:
                SoundsManager.Instance.PlaySound("Binoculars Sound");
                break;
            case EquipmentList.Scissors:
                SoundsManager.Instance.PlaySound("Scissors Sound");
                break;
            case EquipmentList.Distractor:
            case EquipmentList.SuperDistractor:
                SoundsManager.Instance.PlaySound("Distractor Sound");
                break;

        }

        CheckTheseAnimations();
    }
    
    public static void AddEnemyAnimation(EquipmentList type)
    {
        enemyAnimations.Enqueue(type);
        
        Instance.CheckEnemyAnimations();
    }

    private void CheckTheseAnimations()
    {
        // Returns while an animation is playing; the completion timeout calls this again for the
        // next item.
        if (theseAnimations.Count == 0 || thisPlayed) return;
        thisPlayed = true;

        switch (theseAnimations.Peek())
        {
            // Effects here fall on Player1: buffs scale its gain, Bomb cuts it and also disables
            // half the answers, SuperBomb only disables answers, and Scissors halves both players'
            // gains.
            case EquipmentList.Button:
                Player1.BuffReaction(1.25f);
                break;
            case EquipmentList.Sock:
                Player1.BuffReaction(1.5f);
                break;
            case EquipmentList.Underwear:
                Player1.BuffReaction(1.75f);
                break;
            case EquipmentList.Bomb:
                Player1.BombReaction(true, true);
                break;
            case EquipmentList.Binocular:
                Player1.BinocularsReaction();
                break;
            case EquipmentList.SuperBomb:
                Player1.BombReaction(false, true);
                break;
            case EquipmentList.Scissors:
                Player1.ScissorsReaction();
                Player2.ScissorsReaction();
                break;
            case EquipmentList.Distractor:
                Player1.DistractorReaction(true);
                break;
            case EquipmentList.SuperDistractor:
                Player1.DistractorReaction(false);
                break;
        }

        EquipmentList animatedBooster = theseAnimations.Dequeue();
        // MainAnimations and EnemyBoosters are indexed by the EquipmentList value, so their order
        // must follow the enum.
        Animator animator = Instance.MainAnimations[(int)animatedBooster];
        animator.gameObject.SetActive(true);

        // The animator stays visible for the summed length of all its clips.
        MonoSingleton<TimerManager>.Instance.AddTimeout(CalculateAnimatorLength(animator), ()=>
        {
            animator.gameObject.SetActive(false);
            
            thisPlayed = false;

            Instance.CheckTheseAnimations();
        });
    }

    private void CheckEnemyAnimations()
    {
        if (enemyAnimations.Count == 0 || enemyPlayed) return;
        enemyPlayed = true;

        switch (enemyAnimations.Peek())
        {
            case EquipmentList.Button:
                Player2.BuffReaction(1.25f);
                break;
            case EquipmentList.Sock:
                Player2.BuffReaction(1.5f);
                break;
            case EquipmentList.Underwear:
                Player2.BuffReaction(1.75f);
                break;
            case EquipmentList.Bomb:
                // This mirrors the main queue for Player2, except that bombs pass false for
                // disabling answers.
                Player2.BombReaction(true, false);
                break;
            case EquipmentList.Binocular:
                Player2.BinocularsReaction();
                break;
            case EquipmentList.SuperBomb:
                Player2.BombReaction(false, false);
                break;
            case EquipmentList.Scissors:
                Player1.ScissorsReaction();
                Player2.ScissorsReaction();
                break;
            case EquipmentList.Distractor:
                Player2.DistractorReaction(true);
                break;
            case EquipmentList.SuperDistractor:
                Player2.DistractorReaction(false);
                break;
        }

        EquipmentList animatedBooster = enemyAnimations.Dequeue();
        EnemyBoosters[(int)animatedBooster].gameObject.SetActive(true);

        // The avatar fades over 0.4 s, stays hidden for 0.75 s and fades back over 0.4 s, 1.55 s
        // in all; the fade divides by 0.5, so alpha is about 0.2 or 0.8 when each fade ends and is
        // then set to 0 or 1.
        MonoSingleton<TimerManager>.Instance.AddTimeout(0.4f,
            ()=> { EnemyAvatarCanvas.alpha = 0; MonoSingleton<TimerManager>.Instance.AddTimeout(0.75f,
                ()=> { MonoSingleton<TimerManager>.Instance.AddTimeout(0.4f,
                    () => { EnemyBoosters[(int)animatedBooster].gameObject.SetActive(false); EnemyAvatarCanvas.alpha = 1; enemyPlayed = false; Instance.CheckEnemyAnimations(); },
                    (time) => { EnemyAvatarCanvas.alpha = time / 0.5f;}); });},

            (time) => { EnemyAvatarCanvas.alpha = 1 - time / 0.5f; });
    }

    /// <summary>
    /// Sums all clip lengths, e.g. clips of 0.5 s and 1 s give 1.5 s; an animator without clips
    /// gives 0 s.
    /// </summary>
    private float CalculateAnimatorLength(Animator animator)
    {
        float time = 0;
        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips.Length; i++) time += clips[i].length;
        return time;
    }
}
