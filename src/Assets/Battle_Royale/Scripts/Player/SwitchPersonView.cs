/*
 * Switches a character between first-person and third-person visuals by toggling two sets of
 * objects, or hides both sets. It also exposes the hand, jacket and parachute transforms set in
 * the inspector. In either view mode, only one of the two sets is active.
 */
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Player
{
    public class SwitchPersonView : MonoBehaviour
    {
        /// <summary>
        /// Empty by default, so Show still runs when no objects are assigned.
        /// </summary>
        [SerializeField] private GameObject[] firstPerson = new GameObject[0];
        [SerializeField] private GameObject[] thirdPerson = new GameObject[0];
        [SerializeField] private Transform leftHand;
        [SerializeField] private Transform rightHand;
        [SerializeField] private Transform jacketParent;
        [SerializeField] private GameObject parachute;

        public Transform LeftHand => leftHand;
        public Transform RightHand => rightHand;
        public Transform JacketParent => jacketParent;
        public GameObject Parachute => parachute;

        public void FirstPerson()
        {
            Show(true, false);
        }

        public void ThirdPerson()
        {
            Show(false, true);
        }

        public void HideAll()
        {
            Show(false, false);
        }

        private void Show(bool first, bool third)
        {
            foreach (var view in firstPerson)
                view.SetActive(first);
            foreach (var view in thirdPerson)
                view.SetActive(third);
        }
    }
}
