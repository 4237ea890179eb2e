/*
 * Runs the slide-up shop panel with five tabs. Each Open…Panel call shows its own canvas group,
 * hides the other four, tints the background and calls SlideShop, which starts opening only from
 * CLOSED and stops spinning. Tapping the speed, grease or restless tab again while its colour is
 * already shown tries that upgrade through UpgradeManager. CloseShopPanelMethod, which
 * GameController calls at game over, slides the panel back only from OPENED and restores spinning
 * 0.1 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    [Header("Managers")]
    public GameController GC;
    public TextManager TM;
    public SoundController SC;
    public Image ShopBgImage;
    public UpgradeManager UM;

    [Header("Canvas Groups")]
    public CanvasGroup SPINNERS_CG;
    public CanvasGroup SPEED_CG;
    public CanvasGroup GREASE_CG;
    public CanvasGroup RESTLESS_CG;
    public CanvasGroup SETTINGS_CG;

    [Header("Back To Game Image")]
    public Image BackToGameImage;

    [Header("OPENED / CLOSED Positions")]
    public GameObject PanelOpenedPos;
    public GameObject PanelClosedPos;
    public float smoothTime;

    [Header("Panel Colors")]
    Color32 Pink;
    Color32 DeepBlue;
    Color32 Blue;
    Color32 Green;
    Color32 Orange;
    Color32 thisColor;

    /// <summary>
    /// Opening and closing keep separate SmoothDamp velocities, so they share no damping state.
    /// </summary>
    Vector3 panelMoveRefVelocity;
    Vector3 panelCloseRefVelocity;

    /// <summary>
    /// OPENING and CLOSING block both SlideShop and CloseShopPanelMethod until the running
    /// coroutine ends.
    /// </summary>
    enum PanelState { OPENED, OPENING, CLOSED, CLOSING}
    PanelState panelState;

    void Start()
    {
        panelState = PanelState.CLOSED;

        Color tempColor = BackToGameImage.color;
        tempColor.a = 0f;
        BackToGameImage.color = tempColor;
        // The back-to-game overlay starts invisible and ignores clicks.
        BackToGameImage.raycastTarget = false;

        thisColor = GetComponent<Image>().color;

        Pink = new Color32(174,81,207,255);
        DeepBlue = new Color32(224, 79,95, 255);
        Blue = new Color32(71, 133, 191, 255);
        Green = new Color32(120,180,83,255);
        Orange = new Color32(239, 166,63,255);

    }

    void Update()
    {
        
    }

    public void OpenSpinnersPanel ()
    {
        GC.EnableCG(SPINNERS_CG);
        GC.DisableCG(SPEED_CG);
        GC.DisableCG(GREASE_CG);
        GC.DisableCG(RESTLESS_CG);
        GC.DisableCG(SETTINGS_CG);

        thisColor = Pink;
        ShopBgImage.color = thisColor;



        SlideShop();
    }

    void SlideShop()
    {
        // Tab changes while open still swap groups and colours; only a closed panel starts
        // sliding.
        if (panelState == PanelState.CLOSED)
        {
            // slide shop up
            StartCoroutine("OpenShopPanel");

            // Back to game image appears, and can Raycast on it
            Color tempColor = BackToGameImage.color;
            tempColor.a = 0.8f;
            BackToGameImage.color = tempColor;
            BackToGameImage.raycastTarget = true;

            // spinner can't spin
            SpinnerControl.canSpin = false;

            // The level text is refreshed each time the shop opens.
            TM.UpdateSpinnerLevelText();
        }
       
    }
    public void OpenSpeedPanel()
    {
        GC.EnableCG(SPEED_CG);
        GC.DisableCG(SPINNERS_CG);
        GC.DisableCG(GREASE_CG);
        GC.DisableCG(RESTLESS_CG);
        GC.DisableCG(SETTINGS_CG);


        thisColor = DeepBlue;

        // A matching colour means this tab is already showing, so the second tap buys the upgrade.
        if (ShopBgImage.color == thisColor)
        {
            UM.TryUpgradeSpeed();
        }
        ShopBgImage.color = thisColor;

        
        SlideShop();
    }
    public void OpenGreasePanel()
    {
        GC.EnableCG(GREASE_CG);
        GC.DisableCG(SPEED_CG);
        GC.DisableCG(SPINNERS_CG);
        GC.DisableCG(RESTLESS_CG);
        GC.DisableCG(SETTINGS_CG);

        thisColor = Green;

        if (ShopBgImage.color == thisColor)
        {
            UM.TryUpgradeGrease();
        }
        ShopBgImage.color = thisColor;


        SlideShop();
    }
    public void OpenRestlessPanel()
    {
        GC.EnableCG(RESTLESS_CG);
        GC.DisableCG(SPEED_CG);
        GC.DisableCG(GREASE_CG);
        GC.DisableCG(SPINNERS_CG);
        GC.DisableCG(SETTINGS_CG);

        thisColor = Orange;

        if (ShopBgImage.color == thisColor)
        {
            UM.TryUpgradeRestless();
        }
        ShopBgImage.color = thisColor;


        SlideShop();
    }
    public void OpenSettingsPanel ()
    {
        GC.EnableCG(SETTINGS_CG);
        GC.DisableCG(SPEED_CG);
        GC.DisableCG(GREASE_CG);
        GC.DisableCG(RESTLESS_CG);
        GC.DisableCG(SPINNERS_CG);

        thisColor = Blue;
        ShopBgImage.color = thisColor;
        SlideShop();
    }

    public void CloseShopPanelMethod ()
    {
        // Ignored while the panel is closed or still moving.
        if (panelState == PanelState.OPENED)
        {
        // slide down
        
        StartCoroutine("CloseShopPanel");

        // Back to game image disappears, and can't Raycast on it
        Color tempColor = BackToGameImage.color;
        tempColor.a = 0f;
        BackToGameImage.color = tempColor;
        BackToGameImage.raycastTarget = false;

        // Spinning returns 0.1 s after the slide starts, not when it ends.
        Invoke("CanSpinAfterSomeTime", 0.1f);
        }
    }
    void CanSpinAfterSomeTime ()
    {
        // spinner can spin
        SpinnerControl.canSpin = true;
    }
    IEnumerator OpenShopPanel ()
    {
        //play sound
        SC.PlayOpenShopPanelSound();

        panelState = PanelState.OPENING;

        // SmoothDamp slows as it nears the target, so the loop stops within 1 unit and snaps into
        // place, stepping every 0.01 s of scaled time.
        while (transform.position.y < PanelOpenedPos.transform.position.y - 1f)
        {
            transform.position = Vector3.SmoothDamp(transform.position, PanelOpenedPos.transform.position, ref panelMoveRefVelocity, smoothTime);
            yield return new WaitForSeconds(0.01f);
        }

        transform.position = PanelOpenedPos.transform.position;

        panelState = PanelState.OPENED;

        yield return null;
    }
    IEnumerator CloseShopPanel()
    {
        //play sound
        SC.PlayOpenShopPanelSound();

        ShopBgImage.color = new Color(255, 255, 255, 255);
        panelState = PanelState.CLOSING;

        // Mirrors the opening loop: it stops within 1 unit above the closed position, then snaps.
        while (transform.position.y > PanelClosedPos.transform.position.y+1f)
        {
            transform.position = Vector3.SmoothDamp(transform.position, PanelClosedPos.transform.position, 
                ref panelCloseRefVelocity, smoothTime);

            yield return new WaitForSeconds(0.01f);
        }

        transform.position = PanelClosedPos.transform.position;

        panelState = PanelState.CLOSED;
        yield return null;

       
    }
}
