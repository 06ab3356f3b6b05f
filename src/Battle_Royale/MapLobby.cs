/*
 * Lobby scene menu that shows one randomly chosen lobby object and poses the player's skin to
 * match it. OnLoad picks the index, leaves only that object active and sets the music state.
 * Whenever the skin changes, InitSkin passes the same index to the skin animator and hands the
 * skin's view to the chosen object's controller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class MapLobby : MapMenu
    {
        [SerializeField]
        private List<GameObject> _objects = new List<GameObject>();

        [SerializeField]
        private AudioSource soundTrack;

        [SerializeField]
        private string NameIntLobbyObjectAnimator = "Lobby_choice";

        private LobbyObjectEventController _lobbyObject;

        private int _random;

        private Animator _skinAnimator;

        public AudioSource SoundTrack { get { return soundTrack; } }

        protected override void OnLoad() {
            soundTrack.enabled = Boot.Get<UIMain>().MusicActive;

            // Random.Range with ints excludes the upper bound, so the index is valid for any
            // non-empty list.
            _random = Random.Range(0, _objects.Count);

            _lobbyObject = _objects[_random].GetComponent<LobbyObjectEventController>();

            for (int i = 0; i < _objects.Count; i++)
            {
                _objects[i].SetActive(false);
            }
            _lobbyObject.gameObject.SetActive(true);

            base.OnLoad();
            // MusicOn stores 0 for on; a missing key also reads as 0, so music defaults to on.
            Boot.Get<UIMain>().SetMusicActive(PlayerPrefs.GetInt("MusicOn") == 0 ? true : false);
        }

        protected override void OnUpdateSkin() {
            InitSkin();
        }

        void InitSkin()
        {
            // Skin updates that arrive before OnLoad or after OnUnload are ignored.
            if (_lobbyObject==null)
            {
                return;
            }
            _skinAnimator = skin.Animator;
            _skinAnimator.SetBool("InGame",false);
            _skinAnimator.SetInteger(NameIntLobbyObjectAnimator, _random);
            _lobbyObject.SetMainPerson(skin.View);
            _lobbyObject.GetComponent<LobbyObjectEventController>().Init();
        }

        protected override void OnUnload()
        {
            _skinAnimator = null;
            _random = 0;
            _lobbyObject = null;
            base.OnUnload();
        }

        public void StartRandomScene(System.Action callback) {

            _lobbyObject.LobbyAnimatorAction(callback);
        }

        public void SkipScene() {

        }
    }
}
