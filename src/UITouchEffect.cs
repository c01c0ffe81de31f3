/*
 * Plays a particle burst where mouse button 0 goes down, mapping the screen point to the first
 * child's anchored position. Clicks are ignored while Game.playing is set, unless
 * ActivityView.visible is also set.
 */
using UnityEngine;

namespace Fish
{
    public class UITouchEffect : MonoBehaviour
    {
        private ParticleSystem particle;
        private RectTransform rt;

        // Start is called before the first frame update
        private void Start()
        {
            Transform t = transform.GetChild(0);
            particle = t.GetComponent<ParticleSystem>();
            rt = t.GetComponent<RectTransform>();
        }

        // Update is called once per frame
        private void Update()
        {
            if (Game.playing && !ActivityView.visible)
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                rt.anchoredPosition = Position.Screen2UI(Input.mousePosition);
                particle.Play();
            }
        }
    }
}
