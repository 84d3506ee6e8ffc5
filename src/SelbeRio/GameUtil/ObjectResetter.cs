/*
 * Captures a GameObject's world position, local scale and Euler rotation, plus its SpriteRenderer
 * color when ResetColor is set, and writes those values back on demand. Awake takes the first
 * snapshot. Calling GetOriginal again replaces it with the current state, and DoReset restores
 * whatever was captured last.
 */
using UnityEngine;

namespace SelbeRio.GameUtil
{
    public class ObjectResetter : MonoBehaviour
    {
        public bool ResetColor;

        private Vector3 originalPosition;
        private Vector3 originalScale;
        private Vector3 originalRotation;
        private Color originalColor;
        private SpriteRenderer sRenderer;

        private void Awake()
        {
            GetOriginal();
        }

        public void GetOriginal()
        {
            originalPosition = transform.position;
			originalScale = transform.localScale;
			originalRotation = transform.eulerAngles;        

            if (ResetColor)
            {
                sRenderer = GetComponent<SpriteRenderer>();
                if (sRenderer == null)
                {
                    // Throwing here stops the snapshot before originalColor is read, so a missing
                    // renderer fails at capture time rather than going unnoticed.
                    throw new System.Exception("ResetColor is true, but GameObject doesnt have an attached SpriteRenderer");
                }
                originalColor = sRenderer.color;
            }
        }

        public void DoReset()
        {
            transform.position = originalPosition;
			transform.localScale = originalScale;
			transform.eulerAngles = originalRotation;

            if (ResetColor)
            {
                sRenderer.color = originalColor;
            }
        }
    }
}
