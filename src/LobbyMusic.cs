/*
 * Keeps a list of music names and plays whichever one is first. Begin events push a name to the
 * front and end events remove it, so the music returns to the most recent earlier entry. Start
 * seeds "bg_lobby" as the bottom entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    public class LobbyMusic : MonoBehaviour
    {
        List<string> musics = new List<string>();
        void OnEnable()
        {
            EventCenter.Listen("special_game_music_begin", OnEventAddMusic);
            EventCenter.Listen("special_game_music_end", OnEventRemoveMusic);
        }

        void OnDisable()
        {
            EventCenter.Ignore("special_game_music_begin", OnEventAddMusic);
            EventCenter.Ignore("special_game_music_end", OnEventRemoveMusic);
        }

        /// <summary>
        /// The name last passed to Audio.PlayMusic, used to avoid restarting a track that is
        /// already playing.
        /// </summary>
        string currMusic = null;
        void OnEventAddMusic(params object[] arr)
        {
            string music = (string)arr[0];
            // The newest begin event takes priority over all earlier entries, including
            // "bg_lobby".
            musics.Insert(0, music);
            PlayMusic();
        }

        void OnEventRemoveMusic(params object[] arr)
        {
            string music = (string)arr[0];
            // Removes only the first matching entry; a name pushed twice needs two end events.
            musics.Remove(music);
            // A second argument removes the name without switching the music.
            if (arr.Length <= 1)
            {
                PlayMusic();
            }
        }

        void PlayMusic()
        {
            // On an empty list the current music is left playing.
            if (musics.Count > 0)
            {
                string music = musics[0];
                if (currMusic != music)
                {
                    currMusic = music;
                    Audio.PlayMusic(currMusic, false);
                }
            }
        }

        void Start()
        {
            Setting.Init();
            musics.Add("bg_lobby");
            PlayMusic();
        }

        void Update()
        {
        }
    }
}
