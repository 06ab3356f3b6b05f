/*
 * Debug stats panel that hides its four text panels at spawn and counts frames in Update to get
 * frames per second over each fpsPeriod of real time. UpdateFPS writes that value to the top-right
 * text once a second while the object is active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIStats : BaseUI
	{
		[SerializeField]
		private Text textTopLeft;
		[SerializeField]
		private Text textTopRight;
		[SerializeField]
		private Text textBottomLeft;
		[SerializeField]
		private Text textBottomRight;

		[SerializeField]
		private float fpsPeriod = 0.5f;
		private StringFast str = new StringFast(32);

		private int frames = 0;
		private float nextTime;
		private int fps;

		protected override void OnSpawn()
		{
			textTopLeft.transform.parent.gameObject.SetActive(false);
			textTopRight.transform.parent.gameObject.SetActive(false);
			textBottomLeft.transform.parent.gameObject.SetActive(false);
			textBottomRight.transform.parent.gameObject.SetActive(false);
			frames = 0;
			// Real time since startup is not affected by Time.timeScale.
			nextTime = Time.realtimeSinceStartup + fpsPeriod;
			fps = 0;
		}
		private void Update()
		{
			frames++;

			if (Time.realtimeSinceStartup < nextTime)
				return;

			// Example: 30 frames in 0.5 seconds gives 60.
			fps = (int)(frames / fpsPeriod);
			frames = 0;
			// Adding the period, instead of taking now + period, keeps the windows from drifting.
			nextTime += fpsPeriod;
		}

		private IEnumerator UpdateFPS()
		{
			WaitForSeconds waitObj = new WaitForSeconds(1f);

			while (gameObject.activeSelf)
			{
				yield return waitObj;
				textTopRight.text = fps.ToString();
			}
		}
	}
}
