/*
 * Plays music clips in sequence, plus one-shot effects. Each music start schedules ChangeClip
 * after the clip's length. ChangeClip repeats the same clip while the game is not running, and
 * otherwise advances the index first.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public AudioSource musicSource, fxSource;
    public AudioClip[] musicClips, fxClips;

    Coroutine changeClipCoroutine;

    public int currentClipIndex = 0;

    void ChangeClip() {
        if (!GameManager.isRunning) {
            PlayMusicClip();
        }
        else {
            IncreaseCurrentClipIndex();

            PlayMusicClip();
        }
    }

    void IncreaseCurrentClipIndex() {
        currentClipIndex++;
        // With five clips the index runs 1, 2, 3; then 4 reaches Length-1 and wraps back to 1.
        if (currentClipIndex >= musicClips.Length-1) {
           currentClipIndex = 1;
        }
    }

    void WaitForNextClip() {
        // CancelInvoke clears every pending Invoke on this component, so at most one ChangeClip
        // stays pending.
        if (IsInvoking()) {
            CancelInvoke();
        }

        Invoke("ChangeClip", musicClips[currentClipIndex].length);
    }

    public void PauseMusicClip() {
        // Pausing leaves the scheduled ChangeClip timer running.
        musicSource.Pause();
    }

    public void UnpauseMusicClip() {
        musicSource.UnPause();
    }

    public void StopMusicClip() {
        if (IsInvoking()) {
            CancelInvoke();
        }

        musicSource.Stop();
    }

    public void PlayMusicClip() {
        musicSource.clip = musicClips[currentClipIndex];

        musicSource.Play();
        WaitForNextClip();
    }

    public void PlayMusicClip(int i) {
        if (musicClips.Length == 0 || i >= musicClips.Length || musicClips[i] == null) {
            return;
        }

        currentClipIndex = i;

        musicSource.clip = musicClips[i];

        musicSource.Play();
        WaitForNextClip();
    }

    public void PlayFXClip(int i) {
        if (fxClips.Length == 0 || i >= fxClips.Length || fxClips[i] == null) {
            return;
        }

        fxSource.clip = fxClips[i];
        // PlayOneShot uses the source's pitch, so each effect plays at a random pitch between 0.75
        // and 1.
        fxSource.pitch = Random.Range(0.75f, 1f);
        fxSource.PlayOneShot(fxClips[i]);
    }

}
