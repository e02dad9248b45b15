/*
 * Checks that the pet records what it hears and plays it back. MainScene wires the recorder's
 * events to the level and the recorder UI. It also adds listeners that log each event name into
 * events, so the tests can assert the order. Hear feeds microphone samples at 16000 a second and
 * then advances one frame: 1600 samples is 0.1 s and 8000 is half a second. The tests cover the
 * loudness threshold, the half second of silence that ends a recording, the ten-second cap, the
 * voice buttons, the settings toggle and leaving the room with Escape.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TalkingTests : GameTest
{
    LevelManagerScript level;
    AudioRecorderScript recorder;
    AudioRecorderUIScript recorderUI;
    /// <summary>
    /// Holds "start recording", "stop recording", "start playing" and "stop playing" in the order
    /// the recorder fires them.
    /// </summary>
    readonly List<string> events = new List<string>();

    /// <summary>The loader, then the main scene with the recorder wired as the scene wires it; Start has run.</summary>
    void MainScene()
    {
        Load();
        Make<Camera>("Main Camera").tag = "MainCamera";
        Make<NativeADControl>();
        MakeAudio();

        recorder = Make<AudioRecorderScript>("SceneManager");
        recorderUI = recorder.recorderUI;
        level = MakeLevel();
        level.sceneManagaerRef = recorder.gameObject;
        level.roomButtons = new[] { new GameObject("LivingroomButton").AddComponent<Button>() };
        level.timeInerval = 60f;
        level.IAPDiamonds.SetActive(false);
        level.exitMenu.SetActive(false);
        level.gameObject.SetActive(true);

        // Without these links, the level's listening animations, the recorder UI and the recording
        // flag would not follow the recorder's events.
        recorder.onStartRecording.AddListener(level.StartListeningAnims);
        recorder.onStopRecording.AddListener(clip => level.StopListeningAnims());
        recorder.onStartPlaying.AddListener(recorderUI.OnStartPlaying);
        recorder.onStopPlaying.AddListener(playing => recorderUI.OnStopPlaying());
        recorder.onStopPlaying.AddListener(playing => level.SetRecorderStateToFalse());
        // These logging listeners come after the scene's own listeners and only record event
        // names.
        recorder.onStartRecording.AddListener(() => events.Add("start recording"));
        recorder.onStopRecording.AddListener(clip => events.Add("stop recording"));
        recorder.onStartPlaying.AddListener(() => events.Add("start playing"));
        recorder.onStopPlaying.AddListener(playing => events.Add("stop playing"));
        Frames(1);
    }

    /// <summary>The sound reaching the microphone during the next frame (16000 samples a second).</summary>
    static void Hear(float loudness, int samples)
    {
        Microphone.Feed(Enumerable.Repeat(loudness, samples).ToArray());
        Frames(1);
    }

    [Fact]
    public void PetRepeatsWhatItHearsInTheChosenVoice()
    {
        MainScene();
        level.GivePremissionToRecordAudioFromAS("true");
        level.GoToRecordingRoom();
        recorderUI.SetAlienVoice();

        // At 16000 samples a second, 1600 loud samples is 0.1 s and starts a recording. The 8000
        // silent samples that follow are half a second and end it, so the clip played back is 0.1
        // s long.
        Hear(0.5f, 1600);
        Assert.True(LevelManagerScript.isRecordingOrPlaying);
        Hear(0f, 8000);

        AudioSource player = recorderUI.audioPlayer;
        Assert.True(player.isPlaying);
        Assert.Equal(0.1f, player.clip.length, 3);
        Assert.Same(recorderUI.alienMixer, player.outputAudioMixerGroup);
        // While the alien voice plays, the voice buttons are locked. Once playback stops, normal
        // becomes selectable again and alien stays disabled as the chosen voice.
        Assert.False(recorderUI.normalButton.interactable);
        Seconds(0.2f);
        Assert.False(player.isPlaying);
        Assert.Equal(new[] { "start recording", "stop recording", "start playing", "stop playing" }, events);
        Assert.True(recorderUI.normalButton.interactable);
        Assert.False(recorderUI.alienButton.interactable);
        Assert.False(LevelManagerScript.isRecordingOrPlaying);
        // The microphone is still running after playback, so the pet listens again.
        Assert.True(Microphone.IsRecording(null));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RecordingStartsAboveTheThresholdAndEndsAfterHalfASecondOfSilenceOrTenSeconds()
    {
        MainScene();
        level.GivePremissionToRecordAudioFromAS("true");
        level.GoToRecordingRoom();
        AudioSource player = recorderUI.audioPlayer;

        // 0.1 is exactly the threshold and starts nothing; only louder samples count as sound.
        Hear(0.1f, 1600);  // at the threshold is not yet sound
        Assert.Empty(events);
        Hear(0.2f, 1600);
        // 7999 silent samples is one short of half a second, so recording goes on and the next 800
        // loud samples are added. The clip is 1600 + 7999 + 800 = 10399 samples, and the final
        // 8000 silent samples are left out.
        Hear(0f, 7999);
        Assert.Equal(new[] { "start recording" }, events);
        Hear(0.2f, 800);
        Hear(0f, 8000);
        Assert.True(player.isPlaying);
        Assert.Equal(1600 + 7999 + 800, player.clip.samples);

        Seconds(1f);  // played back; listening again
        // Sixteen thousand loud samples a second for ten seconds never pauses, so the ten-second
        // cap alone ends the recording and starts playback.
        for (int second = 0; second < 10; second++) Hear(0.3f, 16000);
        Assert.True(player.isPlaying);
        Assert.Equal(10f, player.clip.length, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SettingsToggleNeedsPermissionAndTurnsTheRecorderOnAndOff()
    {
        MainScene();
        // Without permission, EnableRecorder only asks Android for it, and recording stays
        // disabled.
        level.EnableRecorder();
        Assert.Contains("RequestAudioRecordingPremission", AndroidJavaObject.Calls);
        Assert.False(LevelManagerScript.isRecordingEnabled);

        // Granting permission turns the toggle on and shows the button to the recording room.
        level.GivePremissionToRecordAudioFromAS("true");
        Assert.Same(level.onToggle, level.recorderToggle.sprite);
        Assert.True(level.recorderRoomButton.activeSelf);
        level.GoToRecordingRoom();
        Hear(0.5f, 1600);
        Hear(0f, 8000);
        // Stopping during playback fires "stop playing" at once. The microphone is off only after
        // the next frame.
        recorder.ClickButtonStop();
        Assert.False(recorderUI.audioPlayer.isPlaying);
        Assert.Equal("stop playing", events.Last());
        Frames(1);
        Assert.False(Microphone.IsRecording(null));

        recorder.ClickButtonStartAnimator();
        Assert.True(Microphone.IsRecording(null));
        // A second EnableRecorder turns the recorder off: it stops the microphone, shows the off
        // sprite and hides the room button.
        level.EnableRecorder();
        Assert.False(Microphone.IsRecording(null));
        Assert.Equal(1, PlayerPrefs.GetInt("recorderOn"));
        Assert.Same(level.offToggle, level.recorderToggle.sprite);
        Assert.False(level.recorderRoomButton.activeSelf);
        // With the recorder off, restarting the listener and making a loud sound add no events, so
        // the count stays at the four from the first round.
        recorder.ClickButtonStartAnimator();
        Hear(0.5f, 1600);
        Hear(0f, 8000);
        Assert.Equal(4, events.Count);
        Assert.False(recorderUI.audioPlayer.isPlaying);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EscapeInTheRecordingRoomLeavesForTheLivingRoom()
    {
        MainScene();
        level.GivePremissionToRecordAudioFromAS("true");
        level.GoToRecordingRoom();
        Assert.True(Microphone.IsRecording(null));

        // Escape from the recording room must bring back the living room, set it as the active
        // room and stop the microphone.
        Escape();

        Assert.True(level.livingroomHolder.activeSelf);
        Assert.False(level.recorderRoomHolder.activeSelf);
        Assert.Equal(LevelManagerScript.Rooms.Livingroom, LevelManagerScript.activeRoom);
        Assert.False(Microphone.IsRecording(null));
        Assert.Empty(Host.Errors);
    }
}
