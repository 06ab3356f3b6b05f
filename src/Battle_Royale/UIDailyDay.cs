/*
 * Daily reward cell with three visual states. Past days are dimmed with no marker, the current day
 * is full colour with the current marker, and upcoming days are dimmed with the upcoming marker.
 * Each state sets both markers, so any state can follow any other.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIDailyDay : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _now;
        [SerializeField] private GameObject _after;
        [SerializeField] private Text _description;

        /// <summary>
        /// Shows the reward amount as a plain integer.
        /// </summary>
        public void SetDescription(int val)
        {
            _description.text = val.ToString();
        }

        public void SetBefore()
        {
            _now.SetActive(false);
            _after.SetActive(false);
            _icon.color = new Color(0.2f, 0.2f, 0.2f, 1);
        }

        public void SetNow()
        {
            _now.SetActive(true);
            _after.SetActive(false);
            _icon.color = new Color(1f, 1f, 1f, 1);
        }

        public void SetAfter()
        {
            _now.SetActive(false);
            _after.SetActive(true);
            _icon.color = new Color(0.2f, 0.2f, 0.2f, 1);
        }
    }
}
