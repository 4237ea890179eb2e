/*
 * Formats game state into UI texts. Speed, spin count and multiplier update each frame; coins,
 * swipes, gameover, upgrade and offline panels update when other scripts call in. Numbers of 1000
 * or more are shown in thousands with one optional decimal and a "k" suffix. Coin changes are
 * animated by the Change coroutine, which steps a shown value from the old total toward the new
 * one and then shows the saved amount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{
    [Header("Managers")]
    public PlayerPrefsManager PPM;

    [Header("GAME TEXTS")]
    public Text SpeedometerText;
    public Text CoinsText;
    public Text SpinsText;
    public Text MultiplierText;
    public Text SwipesLeftText;
    public Text UpgradeFillAmountText;
    public Text SpinnerLevelText;

    [Header("GAMEOVER TEXTS")]
    public Text SpinsAmountText;
    public Text BestSpinsAmountText;
    public Text RewardAmount;
    public Text MultiplierGameoverText;
    public Text CoinsToCollectText;
    public GameObject GameOverBtn;

    [Header("SHOP PANEL SPEED TEXTS")]
    public Text SpeedLevelText;
    public Text ActualSpeedText;
    public Text UpgradeSpeedText;
    public Text UpgradeSpeedPriceText;

    [Header("SHOP PANEL GREASE TEXTS")]
    public Text GreaseLevelText;
    public Text ActualGreaseText;
    public Text UpgradeGreaseText;
    public Text UpgradeGreasePriceText;

    [Header("SHOP PANEL RESTLESS TEXTS")]
    public Text RestlessLevelText;
    public Text ActualRestlessText;
    public Text UpgradeRestlessText;
    public Text UpgradeRestlessPriceText;
    public Text EarnEachMinuteText;

    [Header("OFFLINE PANEL TEXTS")]
    public Text CoinsEarnedOfflineText;
    public Text CoinsEarnedOfflineButtonText;
    public GameObject OffLineBtn;

    public GameObject splashImage;

    void Start()
    {
        // GetInt returns 0 for a missing key, so this writes the key as 0 on a first run and
        // leaves an existing value unchanged.
        PlayerPrefs.SetInt("COINS", PlayerPrefs.GetInt("COINS"));

        if (PPM.LoadCoinsAmount() >= 1000)
        {
            float a = PPM.LoadCoinsAmount();
            // "###.#" rounds to one decimal and drops a trailing zero, so 1530 shows as 1.5k and
            // 1000 as 1k.
            CoinsText.text = (a / 1000f).ToString("###.#") + "k";
        }
        else
            CoinsText.text = "" + PPM.LoadCoinsAmount();

        // The swipes text stays empty until the first swipe calls UpdateSwipesLeft or
        // UpdateGameTexts runs.
        SwipesLeftText.text = "";

        SpinsText.text = "圈数: " + SpinnerControl.spinCounter;

        Invoke("SplashHide", 1.5f);
    }

    void SplashHide()
    {
        splashImage.SetActive(false);
    }

    void Update()
    {
        SpeedometerText.text = SpinnerControl.angularVelocity + " /分钟";
        SpinsText.text = "圈数: " + SpinnerControl.spinCounter;

        // The stored multiplier is an exponent, so a value of 3 shows as x8.
        MultiplierText.text = "x" + Mathf.Pow(2, GameController.multiplier);
    }

    public void HideOffLineBtn()
    {
        OffLineBtn.SetActive(false);
    }

    public void HideGameOverBtn()
    {
        GameOverBtn.SetActive(false);
    }

    public void UpdateSwipesLeft()
    {
        // SpinnerControl.Spin calls this after each swipe, once swipesLeft has been decremented.
        SwipesLeftText.text = "剩余次数: " +SpinnerControl.swipesLeft;
    }

    public void UpdateGameTexts()
    {
        SwipesLeftText.text = "剩余次数: " + SpinnerControl.swipesLeft;

        // StartCoroutine runs Change up to its first yield at once, so Change takes its step size
        // and start value from the old from before it is overwritten below.
        to = GameController.COINS;
        from = to - GameController.addCoinsCount;
        StartCoroutine(Change());
        from = GameController.COINS;
    }

    public int change_speed = 5;
    int from, to, temp;

    IEnumerator Change()
    {
        // The division is integer before the float conversion: adding 23 coins over 5 steps gives
        // 4 per step and reaches only from + 20. The text set after the loop then shows the saved
        // total.
        float delta = (to - from)/ change_speed;
        temp = from;

        for (int i = 0; i < change_speed; i++)
        {
            temp += (int)delta;

            if (temp >= 0)
            {
                if (temp >= 1000)
                {
                    // temp / 1000 is integer division, so during the animation 1530 shows as 1k,
                    // and the final text then shows 1.5k.
                    CoinsText.text = Mathf.Ceil(temp / 1000).ToString("###.#") + "k";
                }
                else
                    CoinsText.text = "" + temp;
            }
            else if (temp < 0)
            {
                // A negative running value, which occurs when addCoinsCount exceeds COINS, falls
                // back to the saved amount.
                CoinsText.text = "" + PPM.LoadCoinsAmount();
            }

            yield return new WaitForSeconds(0.05f);
        }

        if (PPM.LoadCoinsAmount() >= 1000)
        {
            float a = PPM.LoadCoinsAmount();
            CoinsText.text = (a / 1000f).ToString("###.#") + "k";
        }
        else
            CoinsText.text = "" + PPM.LoadCoinsAmount();

        StopCoroutine(Change());
    }

    public void ShowUpgradeFillAmountText()
    {
        UpgradeFillAmountText.text = "升级 !";
    }

    public void HideUpgradeFillAmountText()
    {
        UpgradeFillAmountText.text = "";
    }

    public void UpdateGameoverTexts()
    {
        if (SpinnerControl.spinCounter >= 1000)
        {
            float a = SpinnerControl.spinCounter;
            SpinsAmountText.text = (a / 1000f).ToString("###.#") + "k";
        }
        else
            SpinsAmountText.text = "" + SpinnerControl.spinCounter;

        // The best record is read from saved prefs, which SpinnerControl updates whenever a round
        // beats it.
        BestSpinsAmountText.text = "最佳纪录: " + PPM.LoadBestSpinAmount();

        // The reward line repeats the formatted spin count.
        RewardAmount.text = SpinsAmountText.text;

        MultiplierGameoverText.text = "x" + Mathf.Pow(2, GameController.multiplier);

        // Coins to collect are spins times 2 to the power of the multiplier: 300 spins at
        // multiplier 2 gives 1200, shown as 1.2k.
        if (SpinnerControl.spinCounter * (int)Mathf.Pow(2, GameController.multiplier) >= 1000)
        {
            float a = (SpinnerControl.spinCounter * (int)Mathf.Pow(2, GameController.multiplier));
            CoinsToCollectText.text = (a / 1000f).ToString("###.#") + "k";
        }
        else
            CoinsToCollectText.text = "" + (SpinnerControl.spinCounter * (int)Mathf.Pow(2, GameController.multiplier));
    }

    public void UpdateSpinnerLevelText()
    {
        SpinnerLevelText.text = "等级: " + SpinnerShopManager.spinnerLevel;
    }

    public void UpdateSpeedUpgradeTexts()
    {
        // Each upgrade panel shows the level, the current value, the next value and a price
        // formatted like the coin text.
        SpeedLevelText.text = "陀螺性能 (" + UpgradeManager.speedLevel + ")";
        ActualSpeedText.text = UpgradeManager.speedMultiplier + "";
        UpgradeSpeedText.text = UpgradeManager.nextSpeedMultiplier + "";

        if (UpgradeManager.speedUpgradePrice >= 1000)
        {
            float a = UpgradeManager.speedUpgradePrice;
            UpgradeSpeedPriceText.text = (a / 1000f).ToString("###.#") + "k";
        }
        else
            UpgradeSpeedPriceText.text = "" + UpgradeManager.speedUpgradePrice;

    }

    public void UpdateGreaseUpgradeTexts()
    {
        GreaseLevelText.text = "轴承润滑 (" + UpgradeManager.greaseLevel + ")";
        ActualGreaseText.text = UpgradeManager.greaseMultiplier + "";
        UpgradeGreaseText.text = UpgradeManager.nextGreaseMultiplier + "";

        if (UpgradeManager.greaseUpgradePrice >= 1000)
        {
            float a = UpgradeManager.greaseUpgradePrice;
            UpgradeGreasePriceText.text = (a / 1000f).ToString("###.#") + "k";
        }
        else
            UpgradeGreasePriceText.text = "" + UpgradeManager.greaseUpgradePrice;
    }

    public void UpdateRestlessUpgradeTexts()
    {
        RestlessLevelText.text = "离线收益 (" + UpgradeManager.restlessLevel + ")";

        EarnEachMinuteText.text = "每分钟赚取 " + UpgradeManager.restlessMultiplier + " 金币";

        ActualRestlessText.text = UpgradeManager.restlessMultiplier + "";
        UpgradeRestlessText.text = UpgradeManager.nextRestlessMultiplier + "";

        if (UpgradeManager.restlessUpgradePrice >= 1000)
        {
            float a = UpgradeManager.restlessUpgradePrice;
            UpgradeRestlessPriceText.text = (a / 1000f).ToString("###.#") + "k";
        }
        else
            UpgradeRestlessPriceText.text = "" + UpgradeManager.restlessUpgradePrice;
    }

    public void UpdateOfflinePanelTexts(int coinsEarned)
    {
        if (coinsEarned >= 1000)
        {
            float a = coinsEarned;
            CoinsEarnedOfflineButtonText.text = (a / 1000f).ToString("###.#") + "k";
            // Both texts show the same value; a is a float, so this division gives the same result
            // as the line above.
            CoinsEarnedOfflineText.text = (a / 1000).ToString("###.#") + "k";
        }
        else
        {
            CoinsEarnedOfflineButtonText.text = "" + coinsEarned;
            CoinsEarnedOfflineText.text = "" + coinsEarned;
        }
    }
}
