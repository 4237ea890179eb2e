/*
 * Runs three coin-bought upgrades, speed, grease and restless, each following the same path. Start
 * restores each level from PPM, derives its multiplier, next multiplier and price, refreshes TM's
 * texts, hides the shop button's arrow and then checks which upgrades are affordable. Each
 * purchase button calls a TryUpgrade method, which takes the price from the saved balance, saves
 * the new level, reprices and recolours the price text. CheckIfUpgradeAvailable starts a
 * bobbing-arrow coroutine for each affordable upgrade. The ready flags keep an arrow from being
 * started twice, and Update re-arms them whenever the balance drops below a price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeManager : MonoBehaviour
{
    [Header("Managers")]
    public PlayerPrefsManager PPM;
    public TextManager TM;
    public SoundController SC;

    [Header("Spinner Speeder Variables")]
    public Button PurchaseSpeedButton;
    public Button SpeedShopButton;
    /// <summary>
    /// Public statics, readable without an instance. Multiplier is the triangular number of the
    /// level: at level 3 it is 3*4/2=6, the next is 4*5/2=10, and the price is 6*3*10=180.
    /// </summary>
    public static int speedLevel, speedMultiplier, nextSpeedMultiplier, speedUpgradePrice;

    [Header("Grease Variables")]
    public Button PurchaseGreaseButton;
    public Button GreaseShopButton;
    /// <summary>
    /// The grease multiplier grows linearly at three per level. At level 2 it is 6, the next is 9,
    /// and the price is 6*2*10=120.
    /// </summary>
    public static int greaseLevel, greaseMultiplier, nextGreaseMultiplier, greaseUpgradePrice;

    [Header("Restless Variables")]
    public Button PurchaseRestlessButton;
    public Button RestlessShopButton;
    /// <summary>
    /// Uses the same triangular formula and price rule as speed.
    /// </summary>
    public static int restlessLevel, restlessMultiplier, nextRestlessMultiplier, restlessUpgradePrice;

    

    [Header("Arrows Initial Positions")]
    public GameObject speedArrowInitialPos;
    public GameObject greaseArrowInitialPos;
    public GameObject restlessArrowInitialPos;


    /// <summary>
    /// Start overwrites both colours: opaque white marks an affordable price, alpha 90 a price the
    /// balance can't cover.
    /// </summary>
    public Color32 upgradeColor;
    public Color32 unUpgradeColor;


    public Text upgardeSpeedText;
    public Text upgardeGreaseText;
    public Text upgradeRestlessText;



    /// <summary>
    /// True means the arrow coroutine may be started; CheckIfUpgradeAvailable clears it, and
    /// RearmArrowFlags or an exact-balance purchase sets it again.
    /// </summary>
    bool speedArrowReady = true, greaseArrowReady = true, restlessArrowReady = true;

    /// <summary>
    /// Reset to 0 when each coroutine starts, so the arrow begins at its anchor, where sin(0) is 0.
    /// </summary>
    float angleSpeed;
    float angleGrease;
    float angleRestless;

    private void Start()
    {
        // Replaces whatever colours were set on the component before Start.
        upgradeColor = new Color32(255, 255, 255, 255);
        unUpgradeColor = new Color32(255, 255, 255, 90);


        //>>>SPIINER SPEED UPGRADE<<<
        PurchaseSpeedButton.onClick.AddListener(TryUpgradeSpeed);
        // A loaded level of 0 is treated as level 1. Level 1 gives multiplier 1, next multiplier 3
        // and price 10.
        if (PPM.LoadSpeedLevel() != 0)
        {
            speedLevel = PPM.LoadSpeedLevel();
        }
        else
        {
            speedLevel = 1;
        }
        speedMultiplier = speedLevel * (speedLevel + 1) / 2;
        nextSpeedMultiplier = (speedLevel + 1) * (speedLevel + 2) / 2;
        speedUpgradePrice = speedMultiplier * speedLevel * 10;
        TM.UpdateSpeedUpgradeTexts();
        // The arrow is the button's second child, so each shop button needs at least two children.
        // Alpha 0 hides it until it is affordable.
        GameObject speedArrow = SpeedShopButton.transform.GetChild(1).gameObject;
        Color spArrColor = speedArrow.GetComponent<Image>().color;
        spArrColor.a = 0;
        speedArrow.GetComponent<Image>().color = spArrColor;



        //>>>GREASE UPGRADE<<<
        PurchaseGreaseButton.onClick.AddListener(TryUpgradeGrease);
        if (PPM.LoadGreaseLevel() != 0)
        {
            greaseLevel = PPM.LoadGreaseLevel();
        }
        else
        {
            greaseLevel = 1;
        }
        // At level 1 this gives multiplier 3, next multiplier 6 and price 30.
        greaseMultiplier = greaseLevel * 3;
        nextGreaseMultiplier = (greaseLevel + 1) * 3;
        greaseUpgradePrice = greaseMultiplier * greaseLevel * 10;
        TM.UpdateGreaseUpgradeTexts();
        GameObject greaseArrow = GreaseShopButton.transform.GetChild(1).gameObject;
        Color greArrColor = greaseArrow.GetComponent<Image>().color;
        greArrColor.a = 0;
        greaseArrow.GetComponent<Image>().color = greArrColor;



        //>>>RESTLESS UPGRADE<<<
        PurchaseRestlessButton.onClick.AddListener(TryUpgradeRestless);
        if (PPM.LoadRestlessLevel() != 0)
        {
            restlessLevel = PPM.LoadRestlessLevel();
        }
        else
        {
            restlessLevel = 1;
        }
        restlessMultiplier = restlessLevel * (restlessLevel + 1) / 2;
        nextRestlessMultiplier = (restlessLevel + 1) * (restlessLevel + 2) / 2;
        restlessUpgradePrice = restlessMultiplier * restlessLevel * 10;
        TM.UpdateRestlessUpgradeTexts();
        GameObject restlessArrow = RestlessShopButton.transform.GetChild(1).gameObject;
        Color resArrColor = restlessArrow.GetComponent<Image>().color;
        resArrColor.a = 0;
        restlessArrow.GetComponent<Image>().color = resArrColor;

        // Runs after all three prices are computed, so every affordability check compares against
        // the current prices.
        CheckIfUpgradeAvailable();
    }
    void Update()
    {
        // Runs every frame, so a flag is re-armed on the first frame the balance falls below its
        // price.
        RearmArrowFlags();

    }
    /// <summary>
    /// Re-arms an arrow flag once the balance is below that upgrade's price, where its arrow loop
    /// ends, so the next CheckIfUpgradeAvailable can start the arrow again.
    /// </summary>
    public void RearmArrowFlags()
    {
        if (PPM.LoadCoinsAmount() < speedUpgradePrice)
        {
            speedArrowReady = true;
        }
        if (PPM.LoadCoinsAmount() < restlessUpgradePrice)
        {
            restlessArrowReady = true;
        }
        if (PPM.LoadCoinsAmount() < greaseUpgradePrice)
        {
            greaseArrowReady = true;
        }

    }
    /// <summary>
    /// Starts the arrow for each upgrade whose price the balance covers and whose flag is set.
    /// Clearing the flag stops a repeated call from stacking a second coroutine on the same arrow.
    /// </summary>
    public void CheckIfUpgradeAvailable()
    {
        //>>>SPEED<<<
        if (PPM.LoadCoinsAmount() >= speedUpgradePrice&&speedArrowReady)
        {
            // Started by name, so the string must match the coroutine's method name exactly.
            StartCoroutine("AnimateSpeedArrow");
            speedArrowReady = false;
        }

        //>>>GREASE<<<
        if (PPM.LoadCoinsAmount() >= greaseUpgradePrice&&greaseArrowReady)
        {
            StartCoroutine("AnimateGreaseArrow");
            greaseArrowReady = false;
        }

        //>>>RESTLESS<<<
        if (PPM.LoadCoinsAmount() >= restlessUpgradePrice&&restlessArrowReady)
        {
            StartCoroutine("AnimateRestlessArrow");
            restlessArrowReady = false;
        }
    }
    /// <summary>
    /// Shows the arrow, then bobs it vertically until the balance drops below the price, and hides
    /// it again. The angle grows by dist²·deltaTime, which is 9 radians per second, so one bob
    /// takes about 2π/9 ≈ 0.7 s. Each wait resumes on a later frame, and the balance is re-read on
    /// every pass.
    /// </summary>
    IEnumerator AnimateSpeedArrow()
    {
        GameObject speedArrow = SpeedShopButton.transform.GetChild(1).gameObject;
        Color c = speedArrow.GetComponent<Image>().color;
        c.a = 1;
        speedArrow.GetComponent<Image>().color = c;
        // dist is both the bob height in world units and the factor behind the angular speed.
        float dist = 3f;
        angleSpeed = 0;
        while (PPM.LoadCoinsAmount() >= speedUpgradePrice)
        {
            angleSpeed += (dist * dist * Time.deltaTime);
            speedArrow.transform.position = speedArrowInitialPos.transform.position + new Vector3(0, dist * Mathf.Sin(angleSpeed), 0);
            yield return new WaitForSeconds(0.001f);
        }
        // c still holds the colour read at the start, so only the alpha changes.
        c.a = 0;
        speedArrow.GetComponent<Image>().color = c;

        yield return null;
    }
    IEnumerator AnimateGreaseArrow()
    {
        GameObject greaseArrow = GreaseShopButton.transform.GetChild(1).gameObject;
        Color c = greaseArrow.GetComponent<Image>().color;
        c.a = 1;
        greaseArrow.GetComponent<Image>().color = c;
        float dist = 3f;
        angleGrease = 0;
        while (PPM.LoadCoinsAmount() >= greaseUpgradePrice)
        {
            angleGrease += (dist * dist * Time.deltaTime);
            greaseArrow.transform.position = greaseArrowInitialPos.transform.position + new Vector3(0, dist * Mathf.Sin(angleGrease), 0);
            yield return new WaitForSeconds(0.001f);
        }
        c.a = 0;
        greaseArrow.GetComponent<Image>().color = c;

        yield return null;
    }
    IEnumerator AnimateRestlessArrow()
    {
        GameObject restlessArrow = RestlessShopButton.transform.GetChild(1).gameObject;
        Color c = restlessArrow.GetComponent<Image>().color;
        c.a = 1;
        restlessArrow.GetComponent<Image>().color = c;
        float dist = 3f;
        angleRestless = 0;
        while (PPM.LoadCoinsAmount() >= restlessUpgradePrice)
        {
            angleRestless += (dist * dist * Time.deltaTime);
            restlessArrow.transform.position = restlessArrowInitialPos.transform.position + new Vector3(0, dist * Mathf.Sin(angleRestless), 0);
            yield return new WaitForSeconds(0.001f);
        }
        c.a = 0;
        restlessArrow.GetComponent<Image>().color = c;

        yield return null;
    }

    /// <summary>
    /// Does nothing when the balance is short. Otherwise it pays, pushes the new balance to
    /// GameController and the texts, then raises the level and reprices. For example, with 25 coins
    /// at level 1, paying 10 leaves 15. Level 2 gives multiplier 3, next 6 and price 60, and since
    /// 15 &lt; 60 the text is dimmed.
    /// </summary>
    public void TryUpgradeSpeed()
    {
        if (PPM.LoadCoinsAmount() >= speedUpgradePrice)
        {
            // Together with the outer check, this holds only when the balance equals the price, so
            // the purchase leaves zero coins and the flag is re-armed straight away.
            if (PPM.LoadCoinsAmount() <= speedUpgradePrice)
            {
                speedArrowReady = true;
            }
            SC.PlayPurchaseUpgradeSound();
            PPM.SaveCoinsAmount(PPM.LoadCoinsAmount() - speedUpgradePrice);
            // Passes the spend to GameController as a negative amount, and COINS is re-read from
            // the saved balance.
            GameController.addCoinsCount = -speedUpgradePrice;
            GameController.COINS = PPM.LoadCoinsAmount();
            TM.UpdateGameTexts();
            speedLevel++;
            PPM.SaveSpeedLevel(speedLevel);
            speedMultiplier = speedLevel * (speedLevel + 1) / 2;
            nextSpeedMultiplier = (speedLevel + 1) * (speedLevel + 2) / 2;
            speedUpgradePrice = speedMultiplier * speedLevel * 10;
            TM.UpdateSpeedUpgradeTexts();


            //Change price color
            if (PPM.LoadCoinsAmount() >= speedUpgradePrice)
            {
                upgardeSpeedText.color = upgradeColor;
            }
            else
            {
                upgardeSpeedText.color = unUpgradeColor;
            }
        }
    }

    /// <summary>
    /// Uses the same colour rule as the end of TryUpgradeSpeed, but without buying anything.
    /// </summary>
    public void UpgradeSpeedTextColor()
    {
        if (PPM.LoadCoinsAmount() >= speedUpgradePrice)
        {
            upgardeSpeedText.color = upgradeColor;
        }
        else
        {
            upgardeSpeedText.color = unUpgradeColor;
        }
    }

    /// <summary>
    /// Follows the same order as TryUpgradeSpeed with the linear grease formula. With 130 coins at
    /// level 2, paying 120 leaves 10. Level 3 gives multiplier 9, next 12 and price 270, so the
    /// text is dimmed.
    /// </summary>
    public void TryUpgradeGrease()
    {
        if (PPM.LoadCoinsAmount() >= greaseUpgradePrice)
        {
            if (PPM.LoadCoinsAmount() <= greaseUpgradePrice)
            {
                greaseArrowReady = true;
            }
            SC.PlayPurchaseUpgradeSound();
            PPM.SaveCoinsAmount(PPM.LoadCoinsAmount() - greaseUpgradePrice);
            GameController.addCoinsCount = -greaseUpgradePrice;
            GameController.COINS = PPM.LoadCoinsAmount();
            TM.UpdateGameTexts();
            greaseLevel++;
            PPM.SaveGreaseLevel(greaseLevel);
            greaseMultiplier = greaseLevel * 3;
            nextGreaseMultiplier = (greaseLevel + 1) * 3;
            greaseUpgradePrice = greaseMultiplier * greaseLevel * 10;
            TM.UpdateGreaseUpgradeTexts();

            // Change price color
            if (PPM.LoadCoinsAmount() >= greaseUpgradePrice)
            {
                upgardeGreaseText.color = upgradeColor;
            }
            else
            {
                upgardeGreaseText.color = unUpgradeColor;
            }
        }
    }

    /// <summary>
    /// Colours the grease price text by whether the current balance covers the current price.
    /// </summary>
    public void UpgradeGreaseTextColor()
    {
        if (PPM.LoadCoinsAmount() >= greaseUpgradePrice)
        {
            upgardeGreaseText.color = upgradeColor;
        }
        else
        {
            upgardeGreaseText.color = unUpgradeColor;
        }
    }

    /// <summary>
    /// Follows the same order as TryUpgradeSpeed. With exactly 180 coins at level 3, the flag is
    /// re-armed and the balance drops to 0. Level 4 gives multiplier 10, next 15 and price 400.
    /// </summary>
    public void TryUpgradeRestless()
    {
        if (PPM.LoadCoinsAmount() >= restlessUpgradePrice)
        {
            if (PPM.LoadCoinsAmount() <= restlessUpgradePrice)
            {
                restlessArrowReady = true;
            }
            SC.PlayPurchaseUpgradeSound();
            PPM.SaveCoinsAmount(PPM.LoadCoinsAmount() - restlessUpgradePrice);
            GameController.addCoinsCount = -restlessUpgradePrice;
            GameController.COINS = PPM.LoadCoinsAmount();
            TM.UpdateGameTexts();
            restlessLevel++;
            PPM.SaveRestlessLevel(restlessLevel);
            restlessMultiplier = restlessLevel * (restlessLevel + 1) / 2;
            nextRestlessMultiplier = (restlessLevel + 1) * (restlessLevel + 2) / 2;
            restlessUpgradePrice = restlessMultiplier * restlessLevel * 10;
            TM.UpdateRestlessUpgradeTexts();

            // Change price color
            if (PPM.LoadCoinsAmount() >= restlessUpgradePrice)
            {
                upgradeRestlessText.color = upgradeColor;
            }
            else
            {
                upgradeRestlessText.color = unUpgradeColor;
            }
        }
    }

    /// <summary>
    /// Colours the restless price text by whether the current balance covers the current price.
    /// </summary>
    public void UpgradeRestlessTextColor()
    {
        if (PPM.LoadCoinsAmount() >= restlessUpgradePrice)
        {
            upgradeRestlessText.color = upgradeColor;
        }
        else
        {
            upgradeRestlessText.color = unUpgradeColor;
        }
    }

    



}
