/*
 * Handles coins earned while the game was closed, plus the bonus-coin and award panels. Start
 * compares now with the exit time saved in PlayerPrefs and, if at least a whole minute passed,
 * shows the offline panel after one second. The exit time is rewritten every minute, on quit and
 * after each collection, so the same span is not paid twice. Collect buttons either pay directly
 * or, when haveAd is set, call a named method on the Android activity. ClosePanel, dispatched by a
 * string key, pays the doubled amounts.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class RestlessEarningManager : MonoBehaviour
{
    [Header("Managers")]
    public GameController GC;
    public PlayerPrefsManager PPM;
    public TextManager TM;
    public UpgradeManager UM;

    [Header("Canvas Group")]
    public CanvasGroup EARNINGPANEL_CG;
    public CanvasGroup GETCOINPANEL_GC;
    public CanvasGroup AWARDPANEL_GC;
    public CanvasGroup GAMEOVERPANEL_GC;

    [Header("Settings")]
    public int maxEarnedCoins;

    DateTime exitDateTime;
    DateTime backDateTime;

    /// <summary>
    /// Whole minutes only; the fraction is dropped.
    /// </summary>
    int minutesElapsed;
    int coinsEarned;

    /// <summary>
    /// True while the offline panel is pending or open; EnableSpinning clears it 0.1 s after
    /// collecting.
    /// </summary>
    public static bool offlineEarningPanelActive = false;
    public GameObject buffText;

    public static bool isCsj = false;

    public static bool haveAd = true;
    public Text getCoinsText;

    /// <summary>
    /// Counts -1 results from ShowCoins; after five, those results pay nothing.
    /// </summary>
    public int noExcitiingAwardCount = 0;
    /// <summary>
    /// Set while a GetCoin close is in progress, so repeat taps are ignored until it is cleared.
    /// </summary>
    public bool isGetCoinShow = false;

    public static int coinsCount;
    /// <summary>
    /// Last result of the Android ShowCoins call; it keeps its old value when haveAd is false.
    /// </summary>
    public int excitiing;
    void Start()
    {
        // set back date time to now
        backDateTime = DateTime.Now;
        // The default "0" parses to 0, which skips all offline handling, including the per-minute
        // save below.
        long savedExitTime = Convert.ToInt64(PPM.LoadExitTime());
        if (savedExitTime != 0)
        {
            // convert retrieved string to date time which is now the exit time
            exitDateTime = DateTime.FromBinary(savedExitTime);

            TimeSpan elapsed = backDateTime.Subtract(exitDateTime);
            // Truncates: 59 seconds gives 0 and no panel, 1 minute 50 seconds gives 1.
            minutesElapsed = (int)elapsed.TotalMinutes;

            // The panel appears after a 1 s delay, but the flag is set at once.
            if (minutesElapsed > 0)
            {
                // show offline earnings
                Invoke("ShowOfflinePanel", 1f);
                // offlineEarningPanelActive true until resume or spapshot has closed
                offlineEarningPanelActive = true;
            }
            else
            {
                offlineEarningPanelActive = false;
                GC.DisableCG(EARNINGPANEL_CG);
            }

            // save exit time each minut
            // So if he killed the game instead of return to menu, it gives him the last minut
            InvokeRepeating("SaveTimeEachMinute", 1f, 60f);
        }
    }

    /// <summary>
    /// Offline pay is restlessMultiplier coins per minute, capped: multiplier 3 over 120 minutes
    /// gives 360, or maxEarnedCoins if that is lower.
    /// </summary>
    void ShowOfflinePanel ()
    {
        // show offline earning from last saved time When he killed the game
        GC.EnableCG(EARNINGPANEL_CG);
         if (!haveAd)
        {
            TM.HideOffLineBtn();
        }
        // calculate coins he should take
        // no more than the max coins
        coinsEarned = (UpgradeManager.restlessMultiplier * minutesElapsed) < maxEarnedCoins
                                ? (UpgradeManager.restlessMultiplier * minutesElapsed) : maxEarnedCoins;

        // update texts
        TM.UpdateOfflinePanelTexts(coinsEarned);

    }
    public void ShowGetCoinPanel()
    {
        // ShowCoins returns 1, -1 or another value; each maps to a different amount below.
        if (haveAd)
        {
            AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity");
            excitiing = obj.Call<int>("ShowCoins");
        }

        if (excitiing == 1)
        {
            coinsCount = TwoSum();
           }
        else if (excitiing == -1)
        {
            // A -1 result pays a fifth of the summed prices for its first five times, then 0.
            if (noExcitiingAwardCount < 5)
            {
                coinsCount = FifthOfPrices();
            }
            else
            {
                coinsCount = 0;
            }
            noExcitiingAwardCount++;
        }
        else
        {
            coinsCount = 0;
        }
        // Large amounts show in thousands with one optional decimal: 2500 shows "2.5k", 1000 shows
        // "1k".
        if (coinsCount >= 1000)
        {
            getCoinsText.text = (coinsCount / 1000f).ToString("###.#")+"k";
        }
        else
        {
            getCoinsText.text = "" + coinsCount;
        }
        GC.EnableCG(GETCOINPANEL_GC);


        // isFree stays false until the panel is closed and CloseGetCoinAfterSomeTime runs.
        SpinnerControl.isFree = false;
    }
    public int TwoSum()
    {
        // Sum of the two dearer upgrades: prices 100, 200 and 300 give 600 − 100 = 500.
        int result = Mathf.Min(UpgradeManager.speedUpgradePrice, UpgradeManager.greaseUpgradePrice,
             UpgradeManager.restlessUpgradePrice);
        int count= UpgradeManager.speedUpgradePrice + UpgradeManager.greaseUpgradePrice +
            UpgradeManager.restlessUpgradePrice-result;
        return count;
    }
    public int  FifthOfPrices()
    {
        int result = UpgradeManager.speedUpgradePrice + UpgradeManager.greaseUpgradePrice +
            UpgradeManager.restlessUpgradePrice;
        // Integer division drops the remainder: 602 gives 120.
        return result/5;
    }
    public void CloseGetCoinPanel()
    {
        // With haveAd set, the panel stays open and the guard stays set until
        // ClosePanel("GetCoin") or CloseGetCoinBtn clears it.
        if (!isGetCoinShow)
        {
            isGetCoinShow = true;
            if (haveAd)
            {
                BtnClick("GetCoin");
            }
            else
            {
                ClosePanel("GetCoin");
            }

        }
    }
    public void ClosePanel (string str)
    {
        // Dispatches on the panel name; any exception is only logged, and work done before it
        // stays done.
        try
        {
            if (str.Equals("Award"))
            {
                // The buff lasts five payouts, each consuming one charge in GameController.
                SpinnerControl.isBuff = true;
                SpinnerControl.buffCount = 5;
                GC.DisableCG(AWARDPANEL_GC);
                Invoke("CloseAwardAfterSomeTime", 0.1f);
            }
            else if (str == "OffLine")
            {
                GC.DisableCG(EARNINGPANEL_CG);

                // add coins he earned
                GameController.addCoinsCount = coinsEarned * 2;
                // The offline amount is doubled here, unlike CollectCoins.
                GameController.COINS += coinsEarned  * 2;
                PPM.SaveCoinsAmount(GameController.COINS);

                // save exit time to now
                exitDateTime = DateTime.Now;
                // Resetting the exit time to now keeps the same offline span from being paid again
                // on the next launch.
                PPM.SaveExitTime(exitDateTime.ToBinary().ToString());

                TM.UpdateGameTexts();

                UM.CheckIfUpgradeAvailable();

                Invoke("EnableSpinning", 0.1f);
            }
            else if (str == "Game")
            {
                GC.CloseGameOverPanel();
            }
            else if (str == "GetCoin")
            {
                isGetCoinShow = false;
                GC.DisableCG(GETCOINPANEL_GC);

                // add coins he earned
                GameController.addCoinsCount = coinsCount;
                GameController.COINS += coinsCount;
                PPM.SaveCoinsAmount(GameController.COINS);

                // save exit time to now
                exitDateTime = DateTime.Now;
                PPM.SaveExitTime(exitDateTime.ToBinary().ToString());

                UM.CheckIfUpgradeAvailable();

                TM.UpdateGameTexts();
                Invoke("CloseGetCoinAfterSomeTime", 0.1f);
            }
           
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
        }
        }

     public void CloseGetCoinBtn()
    {
        // Closes without paying and clears the re-entry guard.
        isGetCoinShow = false;
        GC.DisableCG(GETCOINPANEL_GC);

        UM.CheckIfUpgradeAvailable();

        Invoke("CloseGetCoinAfterSomeTime", 0.1f);
    }
    void CloseGetCoinAfterSomeTime ()
    {
        SpinnerControl.isFree = true;
    }
    public void BtnClick(string str) {

        // Same Android ShowToast call as GameController.BtnClick2.
        AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity");
        obj.Call("ShowToast", str);
    }
    public void ShowAwardPanel()
    {
        // The award panel only opens once a game over has been set.
        if (SpinnerControl.gameoverSet)
        {
            GC.EnableCG(AWARDPANEL_GC);
        }
    }
    public void CloseAwardBtn()
    {
        GC.DisableCG(AWARDPANEL_GC);
        Invoke("CloseAwardAfterSomeTime", 0.1f);
    }
    public void CloseAwardDoublePanel()
    {
        if (haveAd)
        {
            BtnClick("Award");
        }
        else
        {
            ClosePanel("Award");
        }
    }
    void CloseAwardAfterSomeTime ()
    { 
        SpinnerControl.isAward = false;
    }

    /// <summary>
    /// Single-rate offline payout, with the same saving and exit-time reset as the doubled path.
    /// </summary>
    public void CollectCoins ()
    {
        // close OfflinePanel
        GC.DisableCG(EARNINGPANEL_CG);

        // add coins he earned
        GameController.addCoinsCount = coinsEarned;
        GameController.COINS += coinsEarned ;
        PPM.SaveCoinsAmount(GameController.COINS);

        // save exit time to now
        exitDateTime = DateTime.Now;
        PPM.SaveExitTime(exitDateTime.ToBinary().ToString());

        TM.UpdateGameTexts();

        UM.CheckIfUpgradeAvailable();

        Invoke("EnableSpinning", 0.1f);

    }

    public void CollectCoinsDouble()
    {
        if (haveAd)
        {
            BtnClick("OffLine");
        }
        else
        {
            CollectCoins();
        }
    }

    void SaveTimeEachMinute ()
    {
        exitDateTime = DateTime.Now;
        PPM.SaveExitTime(exitDateTime.ToBinary().ToString());
    }

    void EnableSpinning ()
    {
        offlineEarningPanelActive = false;
    }
    void Update()
    {
        // With ads enabled, isAward is cleared every frame.
        if (SpinnerControl.isAward && haveAd)
        {
            SpinnerControl.isAward = false;
        }
        if (SpinnerControl.isBuff)
        {
            buffText.SetActive(true);
            // The label shows how many buff charges remain, rebuilt every frame.
            buffText.GetComponent<Text>().text = "双倍金币剩余" + SpinnerControl.buffCount + "次";
        }
        else
        {
            buffText.SetActive(false);
        }
    }

    void SaveDateTime()
    {
        exitDateTime = DateTime.Now;
        PPM.SaveExitTime(exitDateTime.ToBinary().ToString());
    }

    void OnApplicationQuit()
    {
        // Saving on quit means the next launch measures offline time from this moment.
        exitDateTime = DateTime.Now;
        PPM.SaveExitTime(exitDateTime.ToBinary().ToString());
    }

}
