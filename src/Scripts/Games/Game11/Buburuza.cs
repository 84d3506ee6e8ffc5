/*
 * Shows a ladybug's dots by activating the first DotCount dot objects and hiding the rest; because
 * it also runs in edit mode, a count changed in the inspector is applied on the next Update.
 */
using UnityEngine;
using SelbeRio.Events;
using SelbeRio.GameUtil;

namespace Scripts.Games.Game11
{
    [ExecuteInEditMode]
    public class Buburuza : MonoBehaviour
    {
        public GameObject[] dots;

        [SerializeField]
        [Range(0, 8)]
        private int dotCount;
        /// <summary>
        /// Starts at -1 so the first Update applies dotCount even when it is 0.
        /// </summary>
        private int OldDotCount = -1;

        public int DotCount
        {
            get
            {
                // Counts active dots rather than reading dotCount, so it matches what the scene
                // shows.
                int amount = 0;
                foreach (GameObject dot in dots)
                {
                    if (dot.activeSelf)
                    {
                        amount++;
                    }
                }
                return amount;
            }
            set
            {
                foreach (GameObject dot in dots)
                {
                    dot.SetActive(false);
                }
                for (int i = 0; i < value; i++)
                {
                    dots[i].SetActive(true);
                }
                dotCount = value;
                OldDotCount = value;
            }
        }

        private void Update()
        {
            if (OldDotCount != dotCount)
            {
                DotCount = dotCount;
            }
        }
    }
}
