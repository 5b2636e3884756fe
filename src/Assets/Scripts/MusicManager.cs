/*
 * Plays background music and a looping ambient bed through two AudioSources it creates under the
 * live list object. The constructor loads the tracks and starts both the ambient loop and the
 * stopwatch. The owner calls doUpdate each frame and setState to switch modes. PlayFirstTrack
 * plays the first track, and once it ends doUpdate moves to Playing, where a random track starts
 * after a random silent gap. The ambient volume drops by 10 dB whenever music is playing.
 */
using System.Diagnostics;
using UnityEngine;

public class MusicManager
{
    SoundEffect[] tracks;
    SoundEffect ambientTrack;

    Stopwatch stopwatch = new Stopwatch();
    /// <summary>
    /// Stopwatch time, in ms, when the next track may start; -1 means no gap has been scheduled
    /// yet.
    /// </summary>
    long nextStartTimeMs = -1;
    float volumeAdjustDb = -0.0f;

    AudioSource musicAudioSource;
    AudioSource ambientAudioSource;

    MusicState currentState;

    public MusicManager()
    {
        tracks = new SoundEffect[] {
            SoundEffect.load("Music/MyVeryOwnDeadShip", -7),
            SoundEffect.load("Music/Factory", -7),
            SoundEffect.load("Music/ObservingTheStar", -10),
            SoundEffect.load("Music/Searching", -11),
        };

        ambientTrack = SoundEffect.load("Music/ambiance", 0);

        // set up the ambient sound
        {
            GameObject obj = new GameObject("AmbientAudioSource");
            ambientAudioSource = obj.AddComponent<AudioSource>();
            ambientAudioSource.transform.parent = SystemHolder.instance.liveListObject.transform;
        }

        ambientAudioSource.loop = true;
        ambientTrack.play(ambientAudioSource, 0);

        // set up music audio source
        {
            GameObject obj = new GameObject("MusicAudioSource");
            musicAudioSource = obj.AddComponent<AudioSource>();
            musicAudioSource.transform.parent = SystemHolder.instance.liveListObject.transform;
        }

        stopwatch.Start();
    }

    public void doUpdate() {
        if (currentState == MusicState.PlayFirstTrack && !musicAudioSource.isPlaying) {
            setState(MusicState.Playing);
        }

        if (currentState == MusicState.Playing) {
            updatePlayingState();
        }

        // Ducks the ambient track 10 dB below its own adjustment while music plays, and restores
        // it once the music stops.
        ambientAudioSource.volume = SoundEffect.decibelToLinear((musicAudioSource.isPlaying ? -10 : 0) + ambientTrack.volumeAdjustDb);
    }

    void updatePlayingState() {
        // don't do anything if we're playing a track
        if (musicAudioSource.isPlaying) {
            return;
        }

        // check if we should start or continue counting up
        if (nextStartTimeMs == -1) {
            // Range is an integer range with an exclusive max, so the gap is 60 to 179 s; at 5000
            // ms elapsed and a roll of 90, the next start is 95000 ms.
            nextStartTimeMs = stopwatch.ElapsedMilliseconds + 1000 * UnityEngine.Random.Range(60, 180);
        }

        // if it's time to play something, do that
        if (stopwatch.ElapsedMilliseconds > nextStartTimeMs) {
            int which = UnityEngine.Random.Range(0, tracks.Length);
            tracks[which].play(musicAudioSource, volumeAdjustDb);
            nextStartTimeMs = -1;
        }
    }

    public void setState(MusicState state) {
        if (state == currentState) {
            return;
        }

        currentState = state;
        switch (state) {
            case MusicState.Stopped:
                musicAudioSource.Stop();
                break;

            case MusicState.PlayFirstTrack:
                musicAudioSource.Stop();
                tracks[0].play(musicAudioSource, volumeAdjustDb);
                musicAudioSource.time = 4.72f; // fades in pretty slowly, this just skips the intro bit
                break;

            case MusicState.Playing:
                updatePlayingState();
                break;
        }
    }
}
