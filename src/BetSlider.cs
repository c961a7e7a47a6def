/*
 * Passes the attached slider's value, truncated to an int, to the challenge bet and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;

class BetSlider : MonoBehaviour
{
    public void UpdateSlider()
    {
        Slider betS = GetComponent<Slider>();

        KangaballChallenge._KC.UpdateBet((int)betS.value);
        SoundList._SL.PlaySound(9);
        
    }
}
