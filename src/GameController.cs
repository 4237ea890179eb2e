/*
 * Drives the round cycle of a spinning game. Start loads the saved coins and multiplier, then
 * SetGame opens a round. SetGameover freezes the spin count and shows the game-over group.
 * SetGameSimple or CloseGameOverPanel then pays out coins and starts the next round. Coins,
 * multiplier and state are static so other classes read and change them, and each payout is
 * written through PPM at once. Update turns SpinnerControl.spinCounter into the multiplier bar,
 * and a full bar at game over raises the multiplier.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    [Header("Managers")]
    public TextManager TM;
    public PlayerPrefsManager PPM;
    public ShopManager SM;
    public UpgradeManager UM;
    public AdManager AM;

    [Header("Canvas Groups")]
    public CanvasGroup GAMEOVER_CG;

    [Header("Multiplier Management")]
    public static int multiplier = 0;
    public Image MultiplierImage;
    /// <summary>
    /// Spins needed to fill the bar; only SetMaxFill sets it.
    /// </summary>
    float maxFill = 0f;

    [Header("Coins Management")]
    public static int COINS = 0;

    [Header("Rate Options")]
    public string packageName;                                                   //Your Application Package Name

    [Header("Sound Settings")]
    public GameObject SoundGameObject;
    public Image SoundImage;
    public Sprite SoundONSprite, SoundOFFSprite;
    private bool soundON;

    public static int addCounts = 0;
    public GameObject doubleBuffText;

    public static int addCoinsCount;
    /// <summary>
    /// Spin count captured at game over, because spinCounter is reset to 0 during the payout.
    /// </summary>
    public int tempSpinCounter = 0;
    public enum State { GAME, GAMEOVER, SHOP };
    public static State GameState = State.GAME;                                //determine current state
    /// <summary>
    /// Counts game overs between the Android "GameOver" calls; being static, it keeps its value
    /// across scene loads.
    /// </summary>
    private static int gameOverCount = 0;

    void Awake()
    {
        // Statics keep their value across scene loads, so this counter is cleared here on every
        // load.
        addCounts = 0;
    }
    void Start()
    {
        // Must come before SetGame, which writes COINS straight back; a missing key loads as 0.
        COINS = PPM.LoadCoinsAmount();

        SetGame();

        MultiplierImage.fillAmount = 0f;
        multiplier = PPM.LoadMultiplierValue();
        // Must follow loading the multiplier, or the bar length would use the previous value.
        SetMaxFill();

        TM.HideUpgradeFillAmountText();

        // Sound always starts on here, whatever was chosen before; ChangeSoundState flips from
        // this value.
        soundON = true;

    }

    void Update()
    {
		// Float division because maxFill is a float. Image clamps fillAmount to 0..1, so a count
		// past maxFill still reads as 1. For example, multiplier 1 gives maxFill 50, so 25 spins
		// show half a bar.
		MultiplierImage.fillAmount = SpinnerControl.spinCounter/maxFill;

        // Exact compare works because the clamp yields exactly 1 once spinCounter reaches maxFill.
        if (MultiplierImage.fillAmount == 1)
        {
            TM.ShowUpgradeFillAmountText();
        }
    }

    #region Multiplier

    public void SetMaxFill ()
    {
        // Each level doubles the 25 base: multiplier 0 gives 25, 1 gives 50, 3 gives 200.
        maxFill = (int)(25 * Mathf.Pow(2, multiplier));
    }
    public void SetNextMultiplier ()
    {
        multiplier++;
        // Saved right away, so a restart keeps the new level.
        PPM.SaveMultiplierValue(multiplier);

        SetMaxFill();

        //reset multiplier
        MultiplierImage.fillAmount = 0f;
    }

    #endregion

    public void SetGame ()
    {
        GameState = State.GAME;
        DisableCG(GAMEOVER_CG);

        // The balance is saved before the round state is cleared.
        PPM.SaveCoinsAmount(COINS);

        // init state
        // reset spinCounter
        SpinnerControl.spinCounter = 0;
        // Counters are reset before canSpin is turned back on.
        SpinnerControl.gameoverSet = false;
        TM.UpdateGameTexts();
        // Spinning returns 0.1 s later via CanSpinAfterSomeTime, which also hides the game-over
        // group again.
        Invoke("CanSpinAfterSomeTime", 0.1f);
    }

    public void BtnClick2(string str){

        // Calls the current Android activity's ShowToast method by name with str; this works only
        // in an Android player.
        AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity");
        obj.Call("ShowToast", str);
    }
    public void SetGameSimple()
    {
        // While a buff charge remains, the payout is doubled and one charge is used. For example,
        // 30 spins at multiplier 1 pay 60, or 120 with a buff. Using the last charge clears
        // isBuff.
        if (SpinnerControl.buffCount != 0)
        {
            // addCoinsCount records the amount just added, for display elsewhere.
            addCoinsCount = 2 * tempSpinCounter * (int)Mathf.Pow(2, multiplier);
            COINS += 2 * tempSpinCounter * (int)Mathf.Pow(2, multiplier);

            SpinnerControl.buffCount--;
            if (SpinnerControl.buffCount == 0)
            {
                SpinnerControl.isBuff = false;
            }
        }
        else
        {
            addCoinsCount = tempSpinCounter * (int)Mathf.Pow(2, multiplier);
            COINS += tempSpinCounter * (int)Mathf.Pow(2, multiplier);
            SpinnerControl.commonCount++;
        }

        PPM.SaveCoinsAmount(COINS);
        SetGame();
    }

    public void SetGameDouble()
    {
        // Without ads the doubled payout is granted at once; with ads only the Android call
        // happens here and no coins are added.
        if (RestlessEarningManager.haveAd)
        {
            BtnClick2("Game");
        }
        else
        {
            CloseGameOverPanel();
        }
    }
    public void CloseGameOverPanel()
    {
        GameState = State.GAME;

        // Pays at twice SetGameSimple's rate: 2× normally, 4× while a buff charge remains. So 30
        // spins at multiplier 1 pay 120, or 240 with a buff.
        if (SpinnerControl.buffCount != 0)
        {
            addCoinsCount = 4 * tempSpinCounter * (int)Mathf.Pow(2, multiplier);
            COINS += 4 * tempSpinCounter * (int)Mathf.Pow(2, multiplier);

            SpinnerControl.buffCount--;
            if (SpinnerControl.buffCount == 0)
            {
                SpinnerControl.isBuff = false;
            }
        }
        else
        {
            addCoinsCount = 2 * tempSpinCounter * (int)Mathf.Pow(2, multiplier);
            COINS += 2 * tempSpinCounter * (int)Mathf.Pow(2, multiplier);
            SpinnerControl.commonCount++;
        }

        PPM.SaveCoinsAmount(COINS);

        // init state
        // reset spinCounter
        SpinnerControl.spinCounter = 0;
        SpinnerControl.gameoverSet = false;

        // The upgrade check runs after the balance changes so newly affordable upgrades show.
        UM.CheckIfUpgradeAvailable();

        TM.UpdateGameTexts();
        Invoke("CanSpinAfterSomeTime", 0.1f);
    }
    void CanSpinAfterSomeTime ()
    {
        DisableCG(GAMEOVER_CG);

        SpinnerControl.canSpin = true;
    }
    public void SetGameover ()
    {
        GameState = State.GAMEOVER;

        // Without ads the button leading to the Android call is hidden.
        if (!RestlessEarningManager.haveAd)
        {
            TM.HideGameOverBtn();
        }

        // Captured before any reset, since both payout paths read tempSpinCounter rather than
        // spinCounter.
        tempSpinCounter = SpinnerControl.spinCounter;
        if (SpinnerControl.isBuff)
        {
            doubleBuffText.SetActive(true);
        }
        else
        {
            doubleBuffText.SetActive(false);
        }
        EnableCG(GAMEOVER_CG);

        if (RestlessEarningManager.haveAd)
        {
            // With isCsj the Android call fires on every fourth game over, otherwise on each one;
            // the counter resets after firing.
            gameOverCount++;
            if (RestlessEarningManager.isCsj)
            {
                if (gameOverCount == 4)
                {
                    gameOverCount = 0;
                    BtnClick2("GameOver"); 
                }
             }
            else
            {
                if (gameOverCount == 1)
                {
                    gameOverCount = 0;
                    BtnClick2("GameOver"); 
                }
            }
           
        }

        AdManager.gameoverCounter++;

        // check if you got multiplier
        if (MultiplierImage.fillAmount == 1)
        {
            // Raising the multiplier here, before payout, means the later SetGameSimple or
            // CloseGameOverPanel already pays at the new rate.
            SetNextMultiplier();
        }
        TM.UpdateGameoverTexts();

        UM.CheckIfUpgradeAvailable();

        TM.HideUpgradeFillAmountText();

        // The shop is closed so it cannot stay open over the game-over group.
        SM.CloseShopPanelMethod();

        // canSpin is switched off half a second after game over.
        Invoke("DisableSpinningAfterSomeTime", 0.5f);
    }

    void DisableSpinningAfterSomeTime ()
    {
        SpinnerControl.canSpin = false;
    }

    public void SetShop ()
    {
        GameState = State.SHOP;
        DisableCG(GAMEOVER_CG);
    }
	#region Helpers
    public void EnableCG(CanvasGroup cg)
    {
        // Showing a group means full alpha plus taking clicks; DisableCG undoes all three so
        // hidden groups do not block input.
        cg.alpha = 1.0f;
        cg.blocksRaycasts = true;
        cg.interactable = true;
    }
    public void DisableCG(CanvasGroup cg)
    {
        cg.alpha = 0.0f;
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }


    public void RateGame()
    {
        // Opens the Play Store page for packageName through a market URI.
        Application.OpenURL("market://details?id=" + packageName);
    }

    #region Sound
    public void ChangeSoundState()
    {
        soundON = !soundON;

        // The sprite and the sound object follow the flipped flag.
        if (soundON)
        {
            SoundImage.sprite = SoundONSprite;
            SoundGameObject.SetActive(true);
        }
        else if (!soundON)
        {
            SoundImage.sprite = SoundOFFSprite;
            SoundGameObject.SetActive(false);
        }
    }
    #endregion
    #endregion
}
