/*
 * Starts a lobby animation on this object and on a main character together, and runs a callback
 * when the scene ends. SetMainPerson and Init must run before LobbyAnimatorAction, because it uses
 * both animators.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public class LobbyObjectEventController : MonoBehaviour
    {
        private GameObject _mainPerson;
        private Animator _animator;
        private Action _callback;

        public void SetMainPerson(GameObject person)
        {
            _mainPerson = person;
        }

        public void Init()
        {
            _animator = GetComponent<Animator>();
            _callback = null;
        }

        public void LobbyAnimatorAction(Action callback)
        {
            _callback = callback;
            _mainPerson.GetComponent<Animator>().SetTrigger("Lobby_start");
            _animator.SetTrigger("Lobby_start");
        }

        private void OnLobbySceneEnd()
        {
            // The field is cleared before invoking, so the callback runs once per action even if
            // the end fires again.
            var callback = _callback;
            _callback = null;
            if (callback != null)
                callback();
        }
    }
}
