/*
 * Runs the six booster slots of a match, where each slot index maps to an entry of
 * GamePrefs.Equipment. Slots 0–2 hold action boosters and slots 3–5 hold category boosters. Init
 * fills the slot buttons from the equipped ids and the owned counts. A local press uses up one
 * booster, plays its effect, sends the inventory and reports the use to ClientGameManager, while
 * OtherPlayerUsedBooster replays the opponent's use. Init must run before any press or
 * SetButtonsActive call, because it builds the players array those methods index.
 */
using UnityEngine;

public class BoostersManager : MonoBehaviour
{
    
    public static BoostersManager Instance;

    public Transform BoostersUI;
    public BoosterButtonScript[] ButtonsScripts;
    public Sprite[] BoosterSprites;

    private PlayerScript[] players;

    private void Awake()
    {
        Instance = this;
    }

    public void Init()
    {   
        // This applies only to a single-player game before the tutorial is finished. If either
        // booster 0 count is zero, both the action and category counts for booster 0 go up by one
        // and the inventory is sent. The loadout is then forced to action 0 in slot 0 and category
        // 0 in slot 3, with -1 marking the empty slots.
        if (!MatchDataScript.IsMultiplayer && !GamePrefs.GameTutorialEnded)
        {
            if (GamePrefs.ActionBoosters[0] == 0 || GamePrefs.CategoryBoosters[0] == 0)
            {
                GamePrefs.ActionBoosters[0]++;
                GamePrefs.CategoryBoosters[0]++;
                IxnoTec.Client.UserDatabaseRequestManager.SendUserInventory();
            }

            GamePrefs.Equipment = new[] {0, -1, -1, 0, -1, -1};
        }

        players = new []{ PlayersManager.Instance.Player1, PlayersManager.Instance.Player2 };
        
        int[] equipment = GamePrefs.Equipment;
        // Equipment must have at least six entries. Each button is told its equipped id, including
        // -1 for an empty slot.
        for (int i = 0; i < 6; i++)
        {
            ButtonsScripts[i].BoosterIndex = equipment[i];
        }
        
        // First 3 slots for action boosters
        for (int i = 0; i < 3; i++)
        {
            // A slot is usable only when something is equipped and at least one is owned. Usable
            // slots start half covered (0.5). The others are fully covered and disabled for the
            // whole match.
            if (equipment[i] > -1 && GamePrefs.ActionBoosters[equipment[i]] > 0)
            {
                ButtonsScripts[i].SetBooster(BoosterSprites[equipment[i]], -1);
                ButtonsScripts[i].SetCoverAlpha(0.5f);
            }
            else
            {
                ButtonsScripts[i].SetCoverAlpha(1f);
                ButtonsScripts[i].SetButtonActive(false);
            }
        }
        // Last 3 slots for category boosters
        for (int i = 3; i < 6; i++)
        {
            if (equipment[i] > -1 && GamePrefs.CategoryBoosters[equipment[i]] > 0)
            {
                // Category slots use the category's sprite from CategoriesManager instead of
                // BoosterSprites, so equipment values 3–5 are category indices.
                ButtonsScripts[i].SetBooster(CategoriesManager.CategorySprite(equipment[i]), -1);
                ButtonsScripts[i].SetCoverAlpha(0.5f);
            }
            else
            {
                ButtonsScripts[i].SetCoverAlpha(1f);
                ButtonsScripts[i].SetButtonActive(false);
            }
        }
    }

    public void BoosterButtonPressed(BoosterButtonScript booster)
    {
        booster.FadeAnimation.Play();
        // The pressed slot is disabled and marked as used for player 0 before its effect runs.
        booster.SetButtonActive(false);

        int slotIndex = booster.SlotIndex;
        int boosterIndex = booster.BoosterIndex;

        players[0].SetBoosterStatus(false, false, slotIndex);

        // Action boosters start their main animation. The two distractor kinds also notify player
        // 0 with their own id. Every action press then lowers the owned count for that id by one.
        if (booster.Type == BoosterButtonType.Action)
        {
            PlayersManager.Instance.AddMainAnimation((EquipmentList)boosterIndex);
            
            switch ((EquipmentList)boosterIndex)
            {
                case EquipmentList.Distractor:
                    players[0].DistractorUsed((int)EquipmentList.Distractor);
                    break;
                case EquipmentList.SuperDistractor:
                    players[0].DistractorUsed((int)EquipmentList.SuperDistractor);
                    break;
            }
            
            GamePrefs.ActionBoosters[boosterIndex]--;
        }
        else
        {
            // First category booster makes others unavailable
            for (int i = 3; i < 6; i++)
            {
                if (players[0].IsBoosterAvaliable(i))
                {
                    ButtonsScripts[i].SetCoverAlpha(0.5f);
                    ButtonsScripts[i].SetButtonActive(false);
                }
            }
            
            CategoriesManager.Instance.CategoryBonusUsed(0, boosterIndex);
            
            GamePrefs.CategoryBoosters[boosterIndex]--;
            SoundsManager.Instance.PlaySound("Category Sound", 0f);
        }
            
        // Both branches end the same way: the whole inventory is pushed to the server and the use
        // is reported as player 0 with its slot and booster id.
        IxnoTec.Client.UserDatabaseRequestManager.SendUserInventory();

        ClientGameManager.Instance.PlayerUsedBooster(0, slotIndex, boosterIndex);
    }

    public void OtherPlayerUsedBooster(int slotIndex, int boosterIndex)
    {
        // Slot numbers below 3 are action boosters, so distractors are applied to players[1] and
        // the enemy animation plays. Higher slots change the category for player 1, which is the
        // right-hand slot.
        if (slotIndex < 3)
        {
            switch ((EquipmentList)boosterIndex)
            {
                case EquipmentList.Distractor:
                    players[1].DistractorUsed((int)EquipmentList.Distractor);
                    break;
                case EquipmentList.SuperDistractor:
                    players[1].DistractorUsed((int)EquipmentList.SuperDistractor);
                    break;
            }
            
            PlayersManager.AddEnemyAnimation((EquipmentList)boosterIndex);
        }
        else
        {
            CategoriesManager.Instance.CategoryBonusUsed(1, boosterIndex);
            ClientGameManager.Instance.PlayerUsedBooster(1, slotIndex, boosterIndex);
        }
    }

    public void SetButtonsActive(bool active)
    {
        // Only slots still available to player 0 are toggled. Turning them on removes the cover
        // entirely (alpha 0), and turning them off shows it at 0.5.
        for (int i = 0; i < 6; i++)
        {
            if (players[0].IsBoosterAvaliable(i))
            {
                ButtonsScripts[i].SetCoverAlpha(active ? 0 : 0.5f);
                ButtonsScripts[i].SetButtonActive(active);
            }
        }
    }
    
    public void SetDistractorsActive(bool active)
    {
        for (int i = 0; i < 3; i++)
        {
            if (players[0].IsBoosterAvaliable(i))
            {
                // The distractor test reads GamePrefs.Equipment instead of the button's
                // BoosterIndex, so Equipment has to keep matching what Init loaded.
                if (GamePrefs.Equipment[i] == (int)EquipmentList.Distractor || GamePrefs.Equipment[i] == (int)EquipmentList.SuperDistractor)
                {
                    ButtonsScripts[i].SetCoverAlpha(active ? 0 : 0.5f);
                    ButtonsScripts[i].SetButtonActive(active);
                }
            }
        }
    }
}
