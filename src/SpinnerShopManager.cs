/*
 * Runs the skin shop. Each child of this object is one skin slot, with the skin image as child 0
 * and a lock or selection overlay as child 1. Three delayed Invoke calls find, wire and restore
 * the slots, and their order matters because the later two read the array the first fills. Each
 * frame the level bar fills with the spinner's speed; when it is full, the level rises once and
 * the button blinks until the next skin is unlocked, which empties the bar. Level, fill and
 * unlocked skins are stored through PlayerPrefsManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpinnerShopManager : MonoBehaviour
{
    [Header("Main Spinner")]
    public Image MainSpinnerImage;

    [Header("Managers")]
    public PlayerPrefsManager PPM;

    [Header("Selected Sprite")]
    public Sprite SpinnerSelectedSprite;

    [Header("Spinner Level Management")]
    public Image SpinnerButtonImage;
    public Image LevelFillImage;
    public static int spinnerLevel;
    float previousFill;

    GameObject[] Spinners;

    bool levelAdded;

    Color32 BLUE;
    Color32 YELLOW;

    void Start()
    {
        BLUE = new Color32(0, 160, 255, 255);
        YELLOW = new Color32(255, 130, 0, 255);

        // The array is only sized here; PopulateSpinnersArray fills it 0.05 seconds later, so
        // anything reading Spinners before then finds nulls.
        Spinners = new GameObject[transform.childCount];

        Invoke("PopulateSpinnersArray", 0.05f);
        Invoke("AddListeners", 0.06f);
        Invoke("LoadPrefValues", 0.07f);

        // A stored level of 0 is treated as no save, so play starts at level 1. Later code divides
        // by the level and unlocks index level - 1, so the level must not stay 0.
        if (PPM.LoadSpinnerLevel() == 0)
            PPM.SaveSpinnerLevel(1);

        spinnerLevel = PPM.LoadSpinnerLevel();
        LevelFillImage.fillAmount = PPM.LoadSpinnerLevelFillAmount();

        levelAdded = false;

        // Progress is saved every 10 seconds, starting after 1 second, so fill gained since the
        // last tick is not yet stored.
        InvokeRepeating("SaveFillAmount", 1f, 10f);
    }

    /// <summary>
    /// Saves the Image.fillAmount value every 10 seconds
    /// </summary>
    void SaveFillAmount()
    {
        PPM.SaveSpinnerLevelFillAmount(LevelFillImage.fillAmount);
    }

    void Update()
    {
        // The division is float and scaled by level: a speed of 50 at level 2 adds 50 / 1,000,000
        // = 0.00005 per frame, so higher levels fill more slowly. Image.fillAmount is clamped to
        // 1, which lets the equality check below succeed.
        LevelFillImage.fillAmount += (float)SpinnerControl.angularVelocity / (spinnerLevel * 500000);


        // levelAdded stops the level from rising on every frame while the bar sits full.
        // UnlockSpinner clears it.
        if(LevelFillImage.fillAmount == 1 && !levelAdded)
        {
            spinnerLevel++;
            levelAdded = true;
            StartCoroutine("BlinkSpinnerImage");
        }
    }

    IEnumerator BlinkSpinnerImage()
    {
        // The loop runs until UnlockSpinner empties the bar, then leaves the button blue.
        while(LevelFillImage.fillAmount == 1)
        {
            SpinnerButtonImage.color = BLUE;
            yield return new WaitForSeconds(0.25f);
            SpinnerButtonImage.color = YELLOW;
            yield return new WaitForSeconds(0.25f);
        }

        SpinnerButtonImage.color = BLUE;

        yield return null;
    }

    void LoadPrefValues()
    {
        // For each saved unlocked skin, the overlay's Button is destroyed so it can no longer
        // unlock anything. The overlay then takes the selection sprite at zero alpha, which hides
        // it.
        for (int i = 0; i < Spinners.Length; i++)
        {
            if (PPM.LoadSpinnerUnlocked(i) == 1)
            {
                if (Spinners[i].transform.GetChild(1) != null)
                {
                    Destroy(Spinners[i].transform.GetChild(1).GetComponent<Button>());
                    Spinners[i].transform.GetChild(1).GetComponent<Image>().sprite = SpinnerSelectedSprite;
                    
                    Color tempColor = Spinners[i].transform.GetChild(1).GetComponent<Image>().color;
                    tempColor.a = 0f;
                    Spinners[i].transform.GetChild(1).GetComponent<Image>().color = tempColor;
                }
            }
        }
    }

    void PopulateSpinnersArray()
    {
        for (int i = 0; i < Spinners.Length; i++)
            Spinners[i] = transform.GetChild(i).gameObject;
    }

    void AddListeners()
    {
        int i = 0;
        foreach (GameObject go in Spinners)
        {
            // A fresh local on each iteration gives each closure its own index. Capturing i
            // instead would make every listener use the final count.
            int index = i++;

            go.GetComponent<Button>().onClick.AddListener(delegate { SetSpinnerSprite(index); });
        }

        i = 0;
        foreach (GameObject go in Spinners)
        {
            int index = i++;

            // Clicking a slot selects its skin, and clicking its overlay tries to unlock it.
            go.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { UnlockSpinner(index); });
        }
    }

    private void UnlockSpinner(int i)
    {
        // Only the slot matching the current level can be unlocked: at level 3, that is index 2.
        if (i == spinnerLevel - 1)
        {
            if (Spinners[i].transform.GetChild(1) != null)
            {
                Destroy(Spinners[i].transform.GetChild(1).GetComponent<Button>());
                Spinners[i].transform.GetChild(1).GetComponent<Image>().sprite = SpinnerSelectedSprite;

                Color tempColor = Spinners[i].transform.GetChild(1).GetComponent<Image>().color;
                tempColor.a = 1f;
                Spinners[i].transform.GetChild(1).GetComponent<Image>().color = tempColor;

                SetSpinnerSprite(i);

                // Emptying the bar ends the blink loop and, with levelAdded cleared, lets the next
                // level be earned.
                LevelFillImage.fillAmount = 0f;
                levelAdded = false;

                PPM.SaveSpinnerLevel(spinnerLevel);
                PPM.SaveSpinnerUnlocked(i);
            }
        }
            
    }

    private void SetSpinnerSprite(int buttonId)
    {
        MainSpinnerImage.sprite = Spinners[buttonId].transform.GetChild(0).GetComponent<Image>().sprite;

        Spinners[buttonId].transform.GetChild(1).GetComponent<Image>().sprite = SpinnerSelectedSprite;
        Color selectedColor = Spinners[buttonId].transform.GetChild(1).GetComponent<Image>().color;
        selectedColor.a = 1f;
        Spinners[buttonId].transform.GetChild(1).GetComponent<Image>().color = selectedColor;
        

        // The overlays of the other unlocked skins are cleared; a locked skin keeps its lock.
        for (int i = 0; i < Spinners.Length; i++)
        {
            if (i != buttonId && PPM.LoadSpinnerUnlocked(i) == 1)
            {
                Color tempColor = Spinners[i].transform.GetChild(1).GetComponent<Image>().color;
                tempColor.a = 0f;
                Spinners[i].transform.GetChild(1).GetComponent<Image>().color = tempColor;
            }
        }

    }
}
