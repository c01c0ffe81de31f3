/*
 * Keeps a list of music keys whose first entry is the track that should be playing. Events push
 * boss or special tracks to the front and remove them again. PlayMusic restarts audio only when
 * the front entry differs from the last one it played, so pushing the key already at the front
 * doesn't restart it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    public class GameMusic : MonoBehaviour
    {
        List<string> musics = new List<string>();
        string currMusic;

        void OnEnable()
        {
            // The base track sits at the back of the list, so pushed tracks play over it and it
            // resumes once they are removed.
            if (Game.roomId < 280100000)
            {
                musics.Add("bg_game");
            }
            else
            {
                musics.Add("bg_game_match");
            }

            PlayMusic();

            EventCenter.Listen("track_coming", OnEventTrackComing);
            EventCenter.Listen("fish_die", OnEventFishDie);
            EventCenter.Listen("special_game_music_begin", OnEventAddMusic);
            EventCenter.Listen("special_game_music_end", OnEventRemoveMusic);

        }

        void OnDisable()
        {
            EventCenter.Ignore("track_coming", OnEventTrackComing);
            EventCenter.Ignore("fish_die", OnEventFishDie);
            EventCenter.Ignore("special_game_music_begin", OnEventAddMusic);
            EventCenter.Ignore("special_game_music_end", OnEventRemoveMusic);
        }

        void OnEventTrackComing(params object[] arr)
        {
            string id = (string)arr[0];
            // These two boss ids keep the current music; any other incoming track pushes the
            // boss-coming theme to the front.
            if (id == "boss_jinzhu" || id == "boss_caishen")
            {
                return;
            }

            musics.Insert(0, "bg_boss_coming");
            PlayMusic();
        }

        void OnEventFishDie(params object[] arr)
        {
        }

        void OnEventAddMusic(params object[] arr)
        {
            string music = (string)arr[0];
            musics.Insert(0, music);
            PlayMusic();
        }

        void OnEventRemoveMusic(params object[] arr)
        {
            string music = (string)arr[0];
            // List.Remove drops only the first matching entry, so a key pushed twice needs two end
            // events before it stops being a candidate.
            musics.Remove(music);
            
            // Passing any extra argument removes the track without switching the music now.
            if (arr.Length > 1)
            {
                return;                
            }
            PlayMusic();            
        }

        void PlayMusic()
        {
            if (musics.Count > 0)
            {
                string music = musics[0];
                if (currMusic != music)
                {
                    currMusic = music;
                    Audio.PlayMusic(currMusic);
                }
            }
        }
    }
}
