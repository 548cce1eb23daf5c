/*
 * Keeps the lobby's coin and glove counters on screen and runs the glove timer rules.
 * UpdateCurrencies is the entry point: it writes the coin count, then UpdateGloves picks a state
 * from GamePrefs.GlovesTimer and GamePrefs.Gloves. A future timer shows the gold sprite with a
 * countdown. Zero gloves start a one-hour refill countdown. Otherwise gloves are credited for
 * elapsed time and a recheck is scheduled. Both countdowns end by filling gloves to the maximum
 * and calling UpdateCurrencies again.
 */
using IxnoTec.Lib.ChameleonVariables;
using IxnoTec.Lib.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LobbyCurrenciesManager : MonoBehaviour
{
    public static LobbyCurrenciesManager Instance;
    [SerializeField] private Text RaccoonsText;
    /// <summary>
    /// One glove is regained for each full 1800 seconds counted from GlovesTimer.
    /// </summary>
    private const int gloveGrantPeriod = 1800; // 30 mins in seconds

    /// <summary>
    /// Wait after GlovesTimer before an empty glove stock is refilled to the maximum.
    /// </summary>
    private const int gloveResetPeriod = 3600; // 1 hour in seconds

    [SerializeField] private Text GlovesText;

    [SerializeField] private Image GlovesImage;

    [SerializeField] private Sprite[] GloveSprites;

    /// <summary>
    /// Handles to the running countdowns, so a refresh can stop the old one before starting another
    /// that writes the same text.
    /// </summary>
    private Coroutine ResetCountdown;

    private Coroutine GoldCountdown;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    public void UpdateCurrencies()
    {
        RaccoonsText.text = GamePrefs.Coins.ToString();
        UpdateGloves();
    }

    private void UpdateGloves()
    {
        // A GlovesTimer later than now marks the gold state; a null or past timer falls through to
        // the normal counting branch.
        if (GamePrefs.GlovesTimer != null && GamePrefs.GlovesTimer > Utils.GetCurrentTimestamp())
        {
            GlovesImage.sprite = GloveSprites[1];
            if (GoldCountdown != null)
                StopCoroutine(GoldCountdown);
            GoldCountdown = StartCoroutine(GlovesGoldCountdown());
        }
        else
        {
            GlovesImage.sprite = GloveSprites[0];
            if (ResetCountdown != null)
            {
                StopCoroutine(ResetCountdown);
            }

            if (GamePrefs.Gloves == 0)
            {
                ResetCountdown = StartCoroutine(GlovesResetCountdown());
            }
            else
            {
                // At the maximum nothing regenerates, so the timer is pinned to now and counting
                // starts fresh once a glove is spent.
                if (GamePrefs.Gloves >= GamePrefs.GlovesMax)
                    GamePrefs.GlovesTimer = Utils.GetCurrentTimestamp();
                else
                {
                    // Example: 2 of 5 gloves and dt = 4000 gives toAdd = min(3, 2) = 2, leftover
                    // dt = 400, the timer moved to now - 400, and a recheck in 1400 s.
                    long dt = Utils.GetCurrentTimestamp() - GamePrefs.GlovesTimer.Value;

                    int toAdd = Mathf.Min((GamePrefs.GlovesMax - GamePrefs.Gloves).Value,
                        (int) (dt / gloveGrantPeriod));

                    if (toAdd > 0)
                    {
                        GamePrefs.Gloves += toAdd;
                        dt = dt % gloveGrantPeriod;
                        // Keeping the remainder in the timer carries partial progress toward the
                        // next glove.
                        GamePrefs.GlovesTimer = Utils.GetCurrentTimestamp() - dt;
                    }

                    // Rechecks when the next glove is due; a dt below 1800 gives a positive delay.
                    Invoke("UpdateGloves", gloveGrantPeriod - dt);
                }

                GlovesText.text = GamePrefs.Gloves.ToString();
            }
            IxnoTec.Client.UserDatabaseRequestManager.SendUser();
        }
    }

    IEnumerator GlovesResetCountdown()
    {
        long timeTo = 1;
        while (timeTo > 0)
        {
            // Seconds left of the hour since GlovesTimer; 600 s elapsed gives 3000, shown as
            // "50:00".
            timeTo = gloveResetPeriod - (Utils.GetCurrentTimestamp() - GamePrefs.GlovesTimer.Value);
            long mins = timeTo/60;
            long secs = timeTo%60;
            GlovesText.text = ((mins <= 9) ? "0" : string.Empty) + mins + ":" + ((secs <= 9) ? "0" : string.Empty) + secs;
            yield return new WaitForSeconds(1);
        }
        GamePrefs.Gloves = new IntChameleon(GamePrefs.GlovesMax);
        UpdateCurrencies();
    }

    IEnumerator GlovesGoldCountdown()
    {
        long timeTo = 1;
        while (timeTo > 0)
        {
            timeTo = GamePrefs.GlovesTimer.Value - Utils.GetCurrentTimestamp();
            // Above one hour only whole hours are shown, so 5400 s left shows 1; below that, mm:ss
            // with zero padding.
            if (timeTo > 3600) //выводим время в часах
            {
                GlovesText.text = timeTo/3600 + " ч";
            }
            else //или в минутах и секундах
            {
                long mins = timeTo / 60;
                long secs = timeTo % 60;
                GlovesText.text = ((mins <= 9) ? "0" : string.Empty) + mins + ":" +
                                  ((secs <= 9) ? "0" : string.Empty) + secs;
            }
            yield return new WaitForSeconds(1);
        }
        // The gold period has ended, so gloves are filled; UpdateCurrencies then finds a past
        // timer and takes the normal branch.
        GamePrefs.Gloves = new IntChameleon(GamePrefs.GlovesMax);
        UpdateCurrencies();
    }
}
