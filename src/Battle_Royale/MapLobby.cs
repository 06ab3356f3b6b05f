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

        private LobbyObjectEventController _lb_object;

        private int _random;

        private Animator _am_skin;

        public AudioSource SoundTrack { get { return soundTrack; } }

        protected override void OnLoad() {
            soundTrack.enabled = Boot.Get<UIMain>().MusicActive;

            _random = Random.Range(0, _objects.Count);

            _lb_object = _objects[_random].GetComponent<LobbyObjectEventController>();

            for (int i = 0; i < _objects.Count; i++)
            {
                _objects[i].SetActive(false);
            }
            _lb_object.gameObject.SetActive(true);

            base.OnLoad();
            Boot.Get<UIMain>().SetMusicActive(PlayerPrefs.GetInt("MusicOn") == 0 ? true : false);
        }

        protected override void OnUpdateSkin() {
            InitSkin();
        }

        void InitSkin()
        {
            if (_lb_object==null)
            {
                return;
            }
            _am_skin = skin.Animator;
            _am_skin.SetBool("InGame",false);
            _am_skin.SetInteger(NameIntLobbyObjectAnimator, _random);
            _lb_object.SetMain_Person(skin.View);
            _lb_object.GetComponent<LobbyObjectEventController>().Init();
        }

        protected override void OnUnload()
        {
            _am_skin = null;
            _random = 0;
            _lb_object = null;
            base.OnUnload();
        }

        public void StartRandomScene(System.Action callback) {

            _lb_object.LobbyAnimatorAction(callback);
        }

        public void SkipScene() {

        }
    }
}
