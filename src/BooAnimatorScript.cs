/*
 * Relays animation events from the character's Animator to other parts of the game: the recorder,
 * level logic, assets, the shower room, the native ad and AudioManager. Each method takes no
 * arguments and just forwards the call, so animation clips can name it directly, and renaming a
 * method breaks any animation event that uses that name. The recorder is looked up once in Awake.
 * Every other target is reached through a static member when the event fires, so that target must
 * exist by then.
 */
using UnityEngine;
using UnityEngine.UI;

public class BooAnimatorScript : MonoBehaviour
{
    /// <summary>
    /// Holds the AudioRecorderScript, not AudioManager, which the sound forwards below reach
    /// through its static Instance instead.
    /// </summary>
    private AudioRecorderScript audioManager;
    private void Awake()
    {
        // FindObjectOfType runs once in Awake, so an AudioRecorderScript created later is not picked up.
        audioManager = FindObjectOfType<AudioRecorderScript>();
    }

    public void StartRecorder()
    {
        // If no AudioRecorderScript existed when Awake ran, the field is null and this call throws
        // NullReferenceException; the same applies to StopRecorder.
        audioManager.ClickButtonStartAnimator();
    }

    public void StopRecorder()
    {
        audioManager.ClickButtonStop();
    }


    /// <summary>
    /// Boo animation event
    /// </summary>

    public void RandomizeStates()
    {
        LevelManagerScript.Instance.RandomizeStates();
    }

    public void TurnOnLight()
    {
        Debug.Log("turing on light");
        LevelManagerScript.Instance.TurnLightOn();
    }

    public void TurnOffLight()
    {
        LevelManagerScript.Instance.TurnLightOff();
    }

    public void SetSleepStateTrue()
    {
        // Needs an Animator on this same object. Sets isSleeping, records sleepingNow as 1 in
        // PlayerPrefs, then starts sleep in LevelManagerScript, in that order.
        this.GetComponent<Animator>().SetBool("isSleeping", true);
        PlayerPrefs.SetInt("sleepingNow",1);
        LevelManagerScript.Instance.StartSleeping();
    }

    public void SetHitStateToTrue()
    {
        // Forwards to LevelManagerScript, which resets the head-hit count and sets the hit state
        // in one call.
        LevelManagerScript.Instance.ResetHitsInHeadAndSetHitStateToTrue();
    }
    public void SetHitStateToFalse()
    {
        LevelManagerScript.Instance.SetHitStateToFalse();
    }

    public void ActivateShowerRoomWaterSplash()
    {
        // A static call, so no ShowerRoomScript reference is needed here.
        ShowerRoomScript.ActivateWaterSplash();
    }

    public void ChangeGlassesParent()
    {
        AssetManagerScript.Instance.ChangeGlassesParent();
    }


    public void Play_iddle2_Sound0()
    {
        // From here on, each method forwards to the AudioManager method of the same name, so that
        // method's rules on enabling, muting and clip replacement apply unchanged. If an event
        // fires while AudioManager.Instance is still null, it throws.
        AudioManager.Instance.Play_iddle2_Sound0();
    }


    public void Play_iddle2_Sound1() 
    {
        AudioManager.Instance.Play_iddle2_Sound1();
    }


    public void Play_iddle2_Sound2() 
    {
        AudioManager.Instance.Play_iddle2_Sound2();
    }


    public void Play_gladan3_Sound0() 
    {
        AudioManager.Instance.Play_gladan3_Sound0();
    }


    public void Play_gladan3_Sound1() 
    {
        AudioManager.Instance.Play_gladan3_Sound1();
    }


    public void Play_gladan3_Sound2() 
    {
        AudioManager.Instance.Play_gladan3_Sound2();
    }


    public void Play_gladan3_Sound3() 
    {
        AudioManager.Instance.Play_gladan3_Sound3();
    }


    public void Play_wcIddle_Sound0() 
    {
        AudioManager.Instance.Play_wcIddle_Sound0();
    }


    public void Play_wcIddle_Sound1() 
    {
        AudioManager.Instance.Play_wcIddle_Sound1();
    }


    public void Play_wcIddle_Sound2() 
    {
        AudioManager.Instance.Play_wcIddle_Sound2();
    }


    public void Play_wcIddle_Sound3() 
    {
        AudioManager.Instance.Play_wcIddle_Sound3();
    }


    public void Play_spavaIddle_Sound0() 
    {
        AudioManager.Instance.Play_spavaIddle_Sound0();
    }


    public void Play_spavaIddle1_Sound0() 
    {
        AudioManager.Instance.Play_spavaIddle1_Sound0();
    }


    public void Play_spavaIddle1_Sound1() 
    {
        AudioManager.Instance.Play_spavaIddle1_Sound1();
    }


    public void Play_iddlePrazno_Sound0() 
    {
        AudioManager.Instance.Play_iddlePrazno_Sound0();
    }


    public void Play_udaracUglavuPada_Sound0() 
    {
        AudioManager.Instance.Play_udaracUglavuPada_Sound0();
    }


    public void Play_udaracStomak_Sound0() 
    {
        AudioManager.Instance.Play_udaracStomak_Sound0();
    }


    public void Play_udaracGlava_Sound0() 
    {
        AudioManager.Instance.Play_udaracGlava_Sound0();
    }


    public void Play_udaracGlava2_Sound0() 
    {
        AudioManager.Instance.Play_udaracGlava2_Sound0();
    }

    public void Play_udaracNogaD_Sound0() 
    {
        AudioManager.Instance.Play_udaracNogaD_Sound0();
    }


    public void Play_udaracNogaD2_Sound0() 
    {
        AudioManager.Instance.Play_udaracNogaD2_Sound0();
    }


    public void Play_udaracNogaL_Sound0() 
    {
        AudioManager.Instance.Play_udaracNogaL_Sound0();
    }


    public void Play_udaracNogaL2_Sound0() 
    {
        AudioManager.Instance.Play_udaracNogaL2_Sound0();
    }


    public void Play_mazenje_Sound0() 
    {
        AudioManager.Instance.Play_mazenje_Sound0();
    }


    public void Play_jedePocetna_Sound0() 
    {
        AudioManager.Instance.Play_jedePocetna_Sound0();
    }


    public void Play_jedeGlavna_Sound0() 
    {
        AudioManager.Instance.Play_jedeGlavna_Sound0();
    }


    public void Play_neceJede_Sound0() 
    {
        AudioManager.Instance.Play_neceJede_Sound0();
    }


    public void Play_iddle4_Sound0() 
    {
        AudioManager.Instance.Play_iddle4_Sound0();
    }


    public void Play_assetsKape_Sound0() 
    {
        AudioManager.Instance.Play_assetsKape_Sound0();
    }


    public void Play_assetsKupi_Sound0() 
    {
        AudioManager.Instance.Play_assetsKupi_Sound0();
    }


    public void Play_assetsPresvlacenje_Sound0() 
    {
        AudioManager.Instance.Play_assetsPresvlacenje_Sound0();
    }


    public void Play_wcIddle1_Sound0() 
    {
        AudioManager.Instance.Play_wcIddle1_Sound0();
    }


    public void Play_wcIddle1_Sound1() 
    {
        AudioManager.Instance.Play_wcIddle1_Sound1();
    }


    public void Play_wcIddle1_Sound2() 
    {
        AudioManager.Instance.Play_wcIddle1_Sound2();
    }


    public void Play_kupanjeIddle_Sound0() 
    {
        AudioManager.Instance.Play_kupanjeIddle_Sound0();
    }

    public void Play_kupanjac_Sound0() 
    {
        AudioManager.Instance.Play_kupanjac_Sound0();
    }


    public void Play_spGlavno_Sound0() 
    {
        AudioManager.Instance.Play_spGlavno_Sound0();
    }


    public void StopHrkanjeAudio() 
    {
        // Stops only the snoring source that Play_spGlavno_Sound0 started.
        AudioManager.Instance.StopHrkanjeAudio();
    }

    public void Play_ClappingSound()
    {
        // The AudioManager method plays the legHit clip, not a separate clapping clip.
        AudioManager.Instance.Play_ClappingSound();
    }

    public void Play_characterFallingAudio()
    {
        AudioManager.Instance.Play_characterFallingAudio();
    }

    public void  Play_characterHitTheFloorAudio()
    {
        AudioManager.Instance.Play_characterHitTheFloorAudio();
    }

    public void DisableNativeAd()
    {
        // Static call, so no reference to the ad control is stored here.
        NativeADControl.DisableNativeAd();
    }
}
