// Replacement for EazyTools.SoundManager: music, sound and UI-sound entries, each with an AudioSource
// on a hidden runner, with volumes (own × global), fades over frames, pause/resume; nothing is audible.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EazyTools.SoundManager
{
    public static class SoundManager
    {
        private static int nextId;

        public static float globalMusicVolume = 1f;
        public static float globalSoundsVolume = 1f;
        public static float globalUISoundsVolume = 1f;

        /// <summary>Every entry not yet removed, oldest first.</summary>
        public static IReadOnlyList<Audio> Audios
        {
            get { return AudioRunner.runner == null ? Array.Empty<Audio>() : AudioRunner.runner.audios; }
        }

        public static int PlayMusic(AudioClip clip, float volume, bool isLooping, bool isRemoveOnFinish, float fadeInSeconds, float fadeOutSeconds)
        {
            return new Audio(++nextId, Audio.AudioType.Music, clip, volume, isLooping, isRemoveOnFinish, fadeInSeconds, fadeOutSeconds).audioID;
        }

        public static int PlaySound(AudioClip clip)
        {
            return PlaySound(clip, 1f, false, null);
        }

        public static int PlaySound(AudioClip clip, float volume)
        {
            return PlaySound(clip, volume, false, null);
        }

        /// <summary>
        /// sourceTransform is ignored in this stub: the source stays on the runner object, whereas
        /// EazyTools plays the sound at that transform.
        /// </summary>
        public static int PlaySound(AudioClip clip, float volume, bool loop, Transform sourceTransform)
        {
            return new Audio(++nextId, Audio.AudioType.Sound, clip, volume, loop, true, 0f, 0f).audioID;
        }

        public static int PlayUISound(AudioClip clip)
        {
            return new Audio(++nextId, Audio.AudioType.UISound, clip, 1f, false, true, 0f, 0f).audioID;
        }

        /// <summary>The first music entry of that clip that has not finished, or null.</summary>
        public static Audio GetMusicAudio(AudioClip clip)
        {
            return Audios.FirstOrDefault(a => a.type == Audio.AudioType.Music && !a.finished && a.clip == clip);
        }

        public static Audio GetSoundAudio(int id)
        {
            return Audios.FirstOrDefault(a => a.type == Audio.AudioType.Sound && a.audioID == id);
        }

        public static void PauseAllMusic()
        {
            foreach (Audio audio in Audios.Where(a => a.type == Audio.AudioType.Music))
            {
                audio.Pause();
            }
        }

        public static void PauseAllSounds()
        {
            foreach (Audio audio in Audios.Where(a => a.type == Audio.AudioType.Sound))
            {
                audio.Pause();
            }
        }

        public static void ResumeAll()
        {
            foreach (Audio audio in Audios)
            {
                audio.Resume();
            }
        }
    }

    public class Audio
    {
        public enum AudioType
        {
            Music,
            Sound,
            UISound
        }

        private readonly float length;
        private readonly float fadeOutSeconds;
        private float fadeFrom;
        private float fadeTo;
        private float fadeSeconds;
        private float fadeElapsed;
        private float elapsed;
        private bool stopping;

        public int audioID { get; }
        public AudioType type { get; }
        public AudioSource audioSource { get; }
        public bool isRemoveOnFinish { get; }
        /// <summary>The entry's own volume now (fades included); the source plays it times the global volume.</summary>
        public float volume { get; private set; }
        public bool paused { get; private set; }
        public bool finished { get; private set; }

        public bool isPlaying
        {
            get { return !finished && !paused; }
        }

        public AudioClip clip
        {
            get { return audioSource.clip; }
        }

        internal Audio(int id, AudioType type, AudioClip clip, float volume, bool loop, bool removeOnFinish, float fadeInSeconds, float fadeOutSeconds)
        {
            audioID = id;
            this.type = type;
            isRemoveOnFinish = removeOnFinish;
            this.fadeOutSeconds = fadeOutSeconds;
            length = clip != null ? clip.length : 0f;
            audioSource = AudioRunner.Add(this);
            audioSource.clip = clip;
            audioSource.loop = loop;
            audioSource.Play();
            SetVolume(volume, fadeInSeconds);
        }

        public void SetVolume(float volume)
        {
            SetVolume(volume, 0f);
        }

        public void SetVolume(float volume, float fadeSeconds)
        {
            fadeFrom = this.volume;
            fadeTo = volume;
            this.fadeSeconds = fadeSeconds;
            fadeElapsed = 0f;
            if (fadeSeconds <= 0f)
            {
                this.volume = volume;
            }
            Apply();
        }

        /// <summary>Fades out over the fade-out seconds given at play, then finishes.</summary>
        public void Stop()
        {
            if (finished || stopping)
            {
                return;
            }
            stopping = true;
            SetVolume(0f, fadeOutSeconds);
            if (fadeOutSeconds <= 0f || paused)
            {
                Finish();
            }
        }

        internal void Pause()
        {
            if (!finished && !paused)
            {
                paused = true;
                // This stub stops the source, unlike EazyTools, which pauses it. The Play in
                // Resume therefore starts the clip again from the beginning.
                audioSource.Stop();
            }
        }

        internal void Resume()
        {
            if (paused)
            {
                paused = false;
                audioSource.Play();
            }
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            elapsed += deltaTime;
            fadeElapsed += deltaTime;
            volume = fadeSeconds > 0f ? Mathf.Lerp(fadeFrom, fadeTo, fadeElapsed / fadeSeconds) : fadeTo;
            Apply();
            // A non-looping entry finishes when its advanced seconds reach the clip's length, not
            // when the source stops playing. With no clip the length is 0, so the entry finishes
            // on its first frame.
            if ((stopping && fadeElapsed >= fadeSeconds) || (!audioSource.loop && elapsed >= length))
            {
                Finish();
            }
        }

        private void Apply()
        {
            float global = type == AudioType.Music ? SoundManager.globalMusicVolume
                : type == AudioType.Sound ? SoundManager.globalSoundsVolume
                : SoundManager.globalUISoundsVolume;
            audioSource.volume = volume * global;
        }

        private void Finish()
        {
            finished = true;
            audioSource.Stop();
        }
    }

    /// <summary>Holds the entries and their sources, advances them by unscaled time each frame and
    /// removes finished ones that were played to be removed.</summary>
    internal class AudioRunner : MonoBehaviour
    {
        internal static AudioRunner runner;
        internal readonly List<Audio> audios = new List<Audio>();

        internal static AudioSource Add(Audio audio)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[SoundManager]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<AudioRunner>();
            }
            runner.audios.Add(audio);
            return runner.gameObject.AddComponent<AudioSource>();
        }

        private void Update()
        {
            foreach (Audio audio in audios.ToList())
            {
                audio.Advance(Time.unscaledDeltaTime);
            }
            foreach (Audio audio in audios.Where(a => a.finished && a.isRemoveOnFinish).ToList())
            {
                audios.Remove(audio);
                Destroy(audio.audioSource);
            }
        }
    }
}
