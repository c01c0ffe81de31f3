/*
 * Holds inspector-assigned references to plates, texts, effect objects, a needle and title parts,
 * with empty Start and Update and no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Fish
{
    public class GameEffectDragonPlate : MonoBehaviour
    {
        public GameObject[] plates;
        public Text[] texts;
        public Text gainText;

        public GameObject[] arrowBlueEffect;
        public GameObject[] textBlueEffect;
        public GameObject goldEffect;
        public GameObject carrierFire;
        public GameObject plateLight;
        public GameObject needle;
        public GameObject stopEffect;

        public GameObject titleGo;
        public Text titleText;
        public GameObject img1;
        public GameObject img2;
        public GameObject root;
        private void Start()
        {

        }

        private void Update()
        {

        }

        /// <summary>
        /// Public but hidden from the inspector; defaults to 28.
        /// </summary>
        [HideInInspector]
        public float charWidth = 28;

    }
}
