/*
 * Plays UI sounds on request and ties the spinning sound to SpinnerControl.angularVelocity each
 * frame.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    [Header("Audio Sources")]
    public AudioSource FidgetSound;
    public AudioSource CollectCoinsSound;
    public AudioSource OpenShopPanelSound;
    public AudioSource SwitchTabSound;
    public AudioSource PurchaseUpgradeSound;

    bool fidgetSoundPlaying;

    void Start()
    {
        fidgetSoundPlaying = false;
    }
    void Update()
    {
        if (SpinnerControl.angularVelocity > 0)
        {
            // Pitch scales with speed: 500 gives normal pitch 1, 250 gives 0.5.
            FidgetSound.pitch = SpinnerControl.angularVelocity / 500f;
            // The flag keeps Play from restarting the clip every frame.
            if (!fidgetSoundPlaying){
                FidgetSound.Play();
                fidgetSoundPlaying = true;
            }
        }
        else
        {
            // Zero or negative velocity stops the clip and lets the next spin start it again.
            fidgetSoundPlaying = false;
            FidgetSound.Stop();
        }
    }

    public void PlayCollectCoinsSound ()
    {
        CollectCoinsSound.Play();
    }
    public void PlayOpenShopPanelSound ()
    {
        OpenShopPanelSound.Play();
    }
    public void PlaySwitchTabSound ()
    {
        SwitchTabSound.Play();
    }
    public void PlayPurchaseUpgradeSound ()
    {
        PurchaseUpgradeSound.Play();
    }
}
