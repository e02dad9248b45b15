/*
 * Lets the player choose one of six voice effects for playback through audioPlayer, and locks that
 * choice while playback runs. Each Set…Voice method makes its own button non-interactable and the
 * other five interactable, routes audioPlayer through the matching AudioMixerGroup, and stores the
 * choice in lastModifierBeforePlayback. OnStartPlaying disables all six buttons. OnStopPlaying
 * reads the stored choice and calls the same Set method again, so the buttons return to their
 * state before playback. OnEnable resets to the normal voice every time the component is switched
 * on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class AudioRecorderUIScript : MonoBehaviour {
    /// <summary>
    /// There is one value per voice button, and OnStopPlaying maps each value back to its Set
    /// method.
    /// </summary>
    private enum Modifiers { Normal, Alien, Baby, Helium, Horror, Robotic};

    public Button normalButton;
    public Button alienButton;
    public Button babyButton;
    public Button heliumButton;
    public Button horrorButton;
    public Button roboticButton;

    public AudioMixerGroup normalMixer;
    public AudioMixerGroup alienMixer;
    public AudioMixerGroup babyMixer;
    public AudioMixerGroup heliumMixer;
    public AudioMixerGroup horrorMixer;
    public AudioMixerGroup roboticMixer;

    public AudioSource audioPlayer;

    /// <summary>
    /// Only the six Set methods write this, and OnStartPlaying does not, so it still holds the
    /// pre-playback choice when OnStopPlaying reads it.
    /// </summary>
    private Modifiers lastModifierBeforePlayback = Modifiers.Normal;
    public static bool isInRecordingRoom;
    public GameObject buttonHolder;
    /// <summary>
    /// Re-enabling always starts at the normal voice, whatever was chosen before, and shows the
    /// button panel again.
    /// </summary>
    void OnEnable(){
        SetNormalVoice ();
        buttonHolder.SetActive (true);
    }

    /// <summary>
    /// The disabled button marks the current voice, so it can't be pressed again. The other five
    /// Set methods follow this same pattern for their own button and mixer.
    /// </summary>
    public void SetNormalVoice(){
        normalButton.interactable = false;
        alienButton.interactable = true;
        babyButton.interactable = true;
        heliumButton.interactable = true;
        horrorButton.interactable = true;
        roboticButton.interactable = true;

        audioPlayer.outputAudioMixerGroup = normalMixer;
        lastModifierBeforePlayback = Modifiers.Normal;
    }

    public void SetAlienVoice(){
        normalButton.interactable = true;
        alienButton.interactable = false;
        babyButton.interactable = true;
        heliumButton.interactable = true;
        horrorButton.interactable = true;
        roboticButton.interactable = true;

        audioPlayer.outputAudioMixerGroup = alienMixer;
        lastModifierBeforePlayback = Modifiers.Alien;
    }

    public void SetBabyVoice(){
        normalButton.interactable = true;
        alienButton.interactable = true;
        babyButton.interactable = false;
        heliumButton.interactable = true;
        horrorButton.interactable = true;
        roboticButton.interactable = true;

        audioPlayer.outputAudioMixerGroup = babyMixer;
        lastModifierBeforePlayback = Modifiers.Baby;
    }

    public void SetHeliumVoice(){
        normalButton.interactable = true;
        alienButton.interactable = true;
        babyButton.interactable = true;
        heliumButton.interactable = false;
        horrorButton.interactable = true;
        roboticButton.interactable = true;

        audioPlayer.outputAudioMixerGroup = heliumMixer;
        lastModifierBeforePlayback = Modifiers.Helium;
    }

    public void SetHorrorVoice(){
        normalButton.interactable = true;
        alienButton.interactable = true;
        babyButton.interactable = true;
        heliumButton.interactable = true;
        horrorButton.interactable = false;
        roboticButton.interactable = true;

        audioPlayer.outputAudioMixerGroup = horrorMixer;
        lastModifierBeforePlayback = Modifiers.Horror;
    }

    public void SetRoboticVoice(){
        normalButton.interactable = true;
        alienButton.interactable = true;
        babyButton.interactable = true;
        heliumButton.interactable = true;
        horrorButton.interactable = true;
        roboticButton.interactable = false;

        audioPlayer.outputAudioMixerGroup = roboticMixer;
        lastModifierBeforePlayback = Modifiers.Robotic;
    }

	/// <summary>
	/// All six buttons go non-interactable so the voice can't change during playback. The mixer
	/// group is left as it was.
	/// </summary>
	public void OnStartPlaying ()
    {
        normalButton.interactable = false;
        alienButton.interactable = false;
        babyButton.interactable = false;
        heliumButton.interactable = false;
        horrorButton.interactable = false;
        roboticButton.interactable = false;
    }
    public void PlayClickAudio(){
        AudioManager.Instance.PlayClickSound();
    }
	/// <summary>
	/// Example: SetHeliumVoice followed by OnStartPlaying leads this method to call SetHeliumVoice
	/// again, which re-enables every button except helium. Each of the six enum values has a branch
	/// here.
	/// </summary>
	public void OnStopPlaying ()
    {
        if (lastModifierBeforePlayback == Modifiers.Normal)
            SetNormalVoice();
        else if(lastModifierBeforePlayback == Modifiers.Alien)
            SetAlienVoice();
        else if(lastModifierBeforePlayback == Modifiers.Baby)
            SetBabyVoice();
        else if(lastModifierBeforePlayback == Modifiers.Helium)
            SetHeliumVoice();
        else if(lastModifierBeforePlayback == Modifiers.Horror)
            SetHorrorVoice();
        else if(lastModifierBeforePlayback == Modifiers.Robotic)
            SetRoboticVoice();
    }
}
