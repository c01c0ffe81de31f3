using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Music and sound effects, played by audio sources on the persistent Global object with clips
    /// named after the sound in the audio bundle. Music asked for before the bundle is loaded starts
    /// when InitAudio gets it.
    /// </summary>
    public class Audio
    {
        private static AssetBundle bundle;
        private static AudioSource music;
        private static string musicName;
        private static float musicVolume = 1;
        private static float effectVolume = 1;
        private static readonly List<AudioSource> effects = new List<AudioSource>();

        /// <summary>Takes the bundle the clips come from, and starts the music already asked for.</summary>
        public static void InitAudio(AssetBundle audioBundle)
        {
            bundle = audioBundle;
            if (musicName != null)
            {
                PlayMusic(musicName);
            }
        }

        /// <summary>
        /// Loops this track in place of the current one. With restart false, a track that is
        /// already playing goes on where it is (the login and lobby share one).
        /// </summary>
        public static void PlayMusic(string name, bool restart = true)
        {
            if (!music)
            {
                music = Global.inst.gameObject.AddComponent<AudioSource>();
            }
            if (!restart && name == musicName && music.isPlaying)
            {
                return;
            }
            musicName = name;
            music.Stop();
            music.clip = Clip(name);
            music.loop = true;
            music.volume = musicVolume;
            if (music.clip != null)
            {
                music.Play();
            }
        }

        /// <summary>
        /// Plays an effect once. With overlap false it is skipped while the same effect still
        /// plays; onFinish runs when it has ended or was stopped.
        /// </summary>
        public static void PlayEffect(string name, bool overlap = true, Action onFinish = null)
        {
            AudioClip clip = Clip(name);
            if (clip == null)
            {
                return;
            }
            effects.RemoveAll(s => !s);
            if (!overlap && effects.Exists(s => s.isPlaying && s.clip == clip))
            {
                return;
            }
            AudioSource source = effects.Find(s => !s.isPlaying);
            if (source == null)
            {
                source = Global.inst.gameObject.AddComponent<AudioSource>();
                effects.Add(source);
            }
            source.clip = clip;
            source.volume = effectVolume;
            source.loop = false;
            source.Play();
            if (onFinish != null)
            {
                Global.inst.StartCoroutine(WaitEnd(source, clip, onFinish));
            }
        }

        private static IEnumerator WaitEnd(AudioSource source, AudioClip clip, Action onFinish)
        {
            while (source && source.isPlaying && source.clip == clip)
            {
                yield return null;
            }
            onFinish();
        }

        /// <summary>Stops the playing effects of that name, or all effects without a name.</summary>
        public static void StopEffect(string name = null)
        {
            foreach (AudioSource source in effects)
            {
                if (source && source.clip != null && (name == null || source.clip.name == name))
                {
                    source.Stop();
                }
            }
        }

        public static void SetMusicVolume(float volume)
        {
            musicVolume = volume;
            if (music)
            {
                music.volume = volume;
            }
        }

        public static void SetEffectVolume(float volume)
        {
            effectVolume = volume;
            foreach (AudioSource source in effects)
            {
                if (source)
                {
                    source.volume = volume;
                }
            }
        }

        private static AudioClip Clip(string name)
        {
            return bundle ? bundle.LoadAsset<AudioClip>(name) : null;
        }
    }
}
