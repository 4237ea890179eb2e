/*
 * Thin wrapper over Unity PlayerPrefs: each Load/Save pair reads and writes one fixed key, so
 * callers never spell the key strings themselves. Missing keys read as 0, 0f, or "0" for the exit
 * time, which callers treat as a fresh start.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour
{
    public int LoadCoinsAmount()
    {
        // GetInt returns 0 when the key was never set, so a new install starts with no coins.
        return PlayerPrefs.GetInt("COINS");
    }
    public void SaveCoinsAmount(int coins)
    {
        PlayerPrefs.SetInt("COINS", coins);
    }
    public int LoadAddCoinsAmount()
    {
        return PlayerPrefs.GetInt("AddCOINS");
    }
    public void SaveAddCoinsAmount(int addCoins)
    {
        PlayerPrefs.SetInt("AddCOINS", addCoins);
    }
    public int LoadMultiplierValue ()
    {
        // Read as the exponent of GameController's 2^multiplier payout; 0 when unset.
        return PlayerPrefs.GetInt("MULTIPLIER");
    }
    public void SaveMultiplierValue (int m)
    {
        PlayerPrefs.SetInt("MULTIPLIER", m);
    }
    public int LoadBestSpinAmount ()
    {
        return PlayerPrefs.GetInt("BESTSPINAMOUNT");
    }
    public void SaveBestSpinAmount(int b)
    {
        PlayerPrefs.SetInt("BESTSPINAMOUNT", b);
    }

    public int LoadSpinnerUnlocked(int index)
    {
        // Uses one key per spinner, e.g. index 3 reads SPINNERUNLOCKED3; it is 1 once saved and 0
        // otherwise.
        return PlayerPrefs.GetInt("SPINNERUNLOCKED"+index);
    }
    public void SaveSpinnerUnlocked(int index)
    {
        // Only marks a spinner unlocked; nothing here writes 0 back.
        PlayerPrefs.SetInt("SPINNERUNLOCKED"+index, 1);
    }
		
	public int LoadSpinnerLevel ()
    {
        return PlayerPrefs.GetInt("SPINNERLEVEL");
    }
    public void SaveSpinnerLevel(int level)
    {
        PlayerPrefs.SetInt("SPINNERLEVEL", level);
    }

	public void SaveSpinnerLevelFillAmount (float fillAmount)
	{
        // Stored as a float, unlike the integer levels.
        PlayerPrefs.SetFloat("SPINNERFILLAMOUNT" , fillAmount);
	}

    public float LoadSpinnerLevelFillAmount ()
	{
        return PlayerPrefs.GetFloat("SPINNERFILLAMOUNT");
	}
	
    public int LoadSpeedLevel ()
    {
        return PlayerPrefs.GetInt("SPEEDLEVEL");
    }
    public void SaveSpeedLevel(int s)
    {
        PlayerPrefs.SetInt("SPEEDLEVEL", s);
    }

    public int LoadGreaseLevel ()
    {
        return PlayerPrefs.GetInt("GREASELEVEL");
    }
    public void SaveGreaseLevel (int s)
    {
        PlayerPrefs.SetInt("GREASELEVEL", s);
    }

    public int LoadRestlessLevel ()
    {
        return PlayerPrefs.GetInt("RESTLESSLEVEL");
    }
    public void SaveRestlessLevel (int s)
    {
        PlayerPrefs.SetInt("RESTLESSLEVEL", s);
    }

    // for Restless Earning
    public void SaveExitTime (string T)
    {
        // Holds the DateTime.ToBinary value as text; RestlessEarningManager parses it back with
        // Convert.ToInt64.
        PlayerPrefs.SetString("EXITDATETIME", T);
    }

    public string LoadExitTime ()
    {
        // The default "0" means no exit time was ever saved, so offline earnings are skipped.
        return PlayerPrefs.GetString("EXITDATETIME", "0");
    }
}
