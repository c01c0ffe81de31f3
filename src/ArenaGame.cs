/*
 * Plays the title animation whenever "arena_show_title" fires while the component is enabled.
 */
using UnityEngine;

namespace Fish
{
    public class ArenaGame : MonoBehaviour
    {
        public Animator ani;

        private void OnEnable()
        {
            EventCenter.Listen("arena_show_title", OnEvtShow);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("arena_show_title", OnEvtShow);
        }

        private void OnEvtShow(params object[] args)
        {
            ani.Play("treasure_title_show");
        }

    }
}
