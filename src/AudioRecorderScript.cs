using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The talking recorder. While recording is enabled it listens to the microphone, records once the
/// sound rises above the threshold, stops after a short silence, plays the recording back through
/// AudioRecorderUIScript's audioPlayer (whose mixer group is the chosen voice) and listens again.
/// The events are wired in the scene; nothing is wired here.
/// </summary>
public class AudioRecorderScript : MonoBehaviour {
    private enum States { Idle, Listening, Recording, Playing};

    public AudioRecorderUIScript recorderUI;
    // Peak sample level, 0..1, above which the microphone counts as hearing sound.
    public float threshold = 0.1f;
    // Seconds at or below the threshold that end a recording.
    public float silenceTime = 0.5f;
    // Longest recording in seconds. Also the length of the microphone's looping buffer.
    public float maxLength = 10f;
    public int sampleRate = 16000;

    public AudioRecorderEvent onStartRecording = new AudioRecorderEvent ();
    public AudioRecorderClipEvent onStopRecording = new AudioRecorderClipEvent ();
    public AudioPlayerEvent onStartPlaying = new AudioPlayerEvent ();
    /// <summary>
    /// Raised when playback finishes or is stopped. It passes false, the new playing state.
    /// </summary>
    public AudioPlayerBoolEvent onStopPlaying = new AudioPlayerBoolEvent ();

    private States state = States.Idle;
    private AudioClip micClip;
    private int lastPosition;
    private List<float> recorded = new List<float> ();
    // Samples in recorded up to the end of the last loud frame, so the closing silence is not played.
    private int soundEnd;
    // Sample frames heard at or below the threshold since the last loud frame.
    private int silentFrames;

    /// <summary>
    /// Stops any recording or playback. Listening resumes only through ClickButtonStartAnimator or
    /// ActivatRecorderFromLivingroom.
    /// </summary>
    public void ClickButtonStop(){
        States stoppedState = state;
        state = States.Idle;
        if (stoppedState == States.Listening) {
            Microphone.End (null);
        } else if (stoppedState == States.Recording) {
            // The clip recorded so far is reported, so the listening animation ends, but not played.
            EndRecording ();
            LevelManagerScript.isRecordingOrPlaying = false;
        } else if (stoppedState == States.Playing) {
            recorderUI.audioPlayer.Stop ();
            EndPlaying ();
        }
    }

    /// <summary>
    /// Animation event StartRecorder. Ignored while already listening, recording or playing.
    /// </summary>
    public void ClickButtonStartAnimator(){
        StartListening ();
    }

    public void ActivatRecorderFromLivingroom(){
        ClickButtonStop ();
        AudioRecorderUIScript.isInRecordingRoom = true;
        StartListening ();
    }

    public void CloseRecordingRoom(){
        ClickButtonStop ();
        AudioRecorderUIScript.isInRecordingRoom = false;
        LevelManagerScript.Instance.GoToLivingRoom ();
    }

    void Update(){
        if (state == States.Listening || state == States.Recording) {
            if (!LevelManagerScript.isRecordingEnabled) {
                ClickButtonStop ();
                return;
            }
            ReadMicrophone ();
        } else if (state == States.Playing && !recorderUI.audioPlayer.isPlaying) {
            state = States.Idle;
            EndPlaying ();
            StartListening ();
        }
    }

    private void StartListening(){
        if (state != States.Idle || !LevelManagerScript.isRecordingEnabled)
            return;
        micClip = Microphone.Start (null, true, Mathf.CeilToInt (maxLength), sampleRate);
        // No microphone: stay idle.
        if (micClip == null)
            return;
        lastPosition = Microphone.GetPosition (null);
        state = States.Listening;
    }

    /// <summary>
    /// Reads the samples written since the last frame. The loudness is judged per frame, on the
    /// peak of the new samples.
    /// </summary>
    private void ReadMicrophone(){
        int position = Microphone.GetPosition (null);
        int frames = position - lastPosition;
        if (frames < 0)
            frames += micClip.samples;
        if (frames == 0)
            return;
        float[] samples = ReadSpan (lastPosition, frames);
        lastPosition = position;

        float peak = 0;
        foreach (float sample in samples) {
            if (Mathf.Abs (sample) > peak)
                peak = Mathf.Abs (sample);
        }
        bool loud = peak > threshold;

        if (state == States.Listening) {
            if (!loud)
                return;
            state = States.Recording;
            recorded.Clear ();
            silentFrames = 0;
            LevelManagerScript.isRecordingOrPlaying = true;
            onStartRecording.Invoke ();
        }

        recorded.AddRange (samples);
        if (loud) {
            soundEnd = recorded.Count;
            silentFrames = 0;
        } else {
            silentFrames += frames;
        }

        if (silentFrames >= silenceTime * micClip.frequency || recorded.Count >= maxLength * micClip.frequency * micClip.channels) {
            state = States.Playing;
            AudioClip clip = EndRecording ();
            recorderUI.audioPlayer.loop = false;
            recorderUI.audioPlayer.clip = clip;
            recorderUI.audioPlayer.Play ();
            onStartPlaying.Invoke ();
        }
    }

    /// <summary>
    /// Copies frames from the looping microphone clip, in two parts when the span wraps its end.
    /// </summary>
    private float[] ReadSpan(int start, int frames){
        int channels = micClip.channels;
        float[] samples = new float[frames * channels];
        int firstFrames = frames < micClip.samples - start ? frames : micClip.samples - start;
        float[] first = new float[firstFrames * channels];
        micClip.GetData (first, start);
        first.CopyTo (samples, 0);
        if (firstFrames < frames) {
            float[] second = new float[(frames - firstFrames) * channels];
            micClip.GetData (second, 0);
            second.CopyTo (samples, first.Length);
        }
        return samples;
    }

    /// <summary>
    /// Ends the microphone and turns the recording, without its closing silence, into a new clip.
    /// </summary>
    private AudioClip EndRecording(){
        Microphone.End (null);
        int channels = micClip.channels;
        AudioClip clip = AudioClip.Create ("Recording", soundEnd / channels, channels, micClip.frequency, false);
        clip.SetData (recorded.GetRange (0, soundEnd).ToArray (), 0);
        recorded.Clear ();
        onStopRecording.Invoke (clip);
        return clip;
    }

    private void EndPlaying(){
        LevelManagerScript.isRecordingOrPlaying = false;
        onStopPlaying.Invoke (false);
    }
}
