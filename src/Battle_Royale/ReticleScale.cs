/*
 * Plays a short "kick" on a four-piece crosshair and tints it red or white. Scale starts a
 * coroutine that pushes the top, bottom, left and right pieces outward along their own axes, pulls
 * them back in, then snaps them to where they began. A busy flag stops a second kick from starting
 * while one is still running. SetColor repaints all four pieces only when the requested colour
 * differs from the last one applied.
 */
using Battle_Royale.Interfaces;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class ReticleScale : MonoBehaviour, IReticleScale
    {
        [SerializeField]
        private Image elementTop;
        [SerializeField]
        private Image elementBottom;
        [SerializeField]
        private Image elementLeft;
        [SerializeField]
        private Image elementRight;
        [SerializeField]
        private AnimationCurve _curve;
        [SerializeField]
        private float speed = 0.2f;
        [SerializeField]
        private float scaleCoeff = 1f;
        /// <summary>
        /// True while ChangeScale runs; Scale checks it so overlapping coroutines can't stack
        /// offsets on the same transforms.
        /// </summary>
        private bool _active;
        /// <summary>
        /// Starts false, which counts as white, so a first SetColor(false) changes nothing and
        /// leaves the Inspector colours as they are.
        /// </summary>
        private bool currentColor;
        public void Scale()
        {
            if (!_active)
            {
                StartCoroutine(ChangeScale());
            }
        }

        /// <summary>
        /// Each phase lasts `speed` seconds, because dt is elapsed time divided by speed. With
        /// speed 0.2, dt is 0.5 after 0.1 s. The curve value times scaleCoeff is added to the
        /// current positions on every frame, so the total travel depends on how many frames each
        /// phase gets.
        /// </summary>
        IEnumerator ChangeScale()
        {
            _active = true;
            var time = Time.time;
            var dt = 0f;
            var topPos = elementTop.transform.localPosition;
            var bottomPos = elementBottom.transform.localPosition;
            var rightPos = elementRight.transform.localPosition;
            var leftPos = elementLeft.transform.localPosition;
            while (dt < 1f)
            {
                dt = (Time.time - time) / speed;
                var coeff = _curve.Evaluate(dt) * scaleCoeff;
                elementTop.transform.localPosition += new Vector3(0, coeff, 0);
                elementBottom.transform.localPosition += new Vector3(0, -coeff, 0);
                elementRight.transform.localPosition += new Vector3(coeff, 0, 0);
                elementLeft.transform.localPosition += new Vector3(-coeff, 0, 0);
                yield return null;
            }
            // Second phase: the same curve over the same duration, but with every offset negated,
            // so the pieces move back toward the centre.
            time = Time.time;
            dt = 0f;
            while (dt < 1f)
            {
                dt = (Time.time - time) / speed;
                var coeff = _curve.Evaluate(dt) * scaleCoeff;
                elementTop.transform.localPosition += new Vector3(0, -coeff, 0);
                elementBottom.transform.localPosition += new Vector3(0, coeff, 0);
                elementRight.transform.localPosition += new Vector3(-coeff, 0, 0);
                elementLeft.transform.localPosition += new Vector3(coeff, 0, 0);
                yield return null;
            }

            // Restoring the saved positions removes any leftover drift when the two phases ran for
            // different numbers of frames.
            elementTop.transform.localPosition = topPos;
            elementBottom.transform.localPosition = bottomPos;
            elementRight.transform.localPosition = rightPos;
            elementLeft.transform.localPosition = leftPos;
            _active = false;
        }

        internal void SetColor(bool isRed)
        {
            // Repainting is skipped when the colour is unchanged, so calling this every frame
            // costs little.
            if(currentColor != isRed)
            {
                currentColor = isRed;
                var color = isRed ? Color.red : Color.white;

                elementTop.color = color;
                elementBottom.color = color;
                elementLeft.color = color;
                elementRight.color = color;
            }
        }
    }
}
