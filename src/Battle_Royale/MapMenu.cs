/*
 * Menu map that shows the player's character skin in a slot. On load it spawns a skin, applies the
 * profile's skin, and subscribes to skin and emodji changes from the UI. On unload it unsubscribes
 * before despawning the skin.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class MapMenu : BaseMap
    {
        [SerializeField]
        private Transform charSlot;

        protected CharSkin skin;

        private int skinId;

        public Transform CharSlot { get { return charSlot; } }

        protected override void OnLoad()
        {
            skin = Boot.Spawn<CharSkin>(charSlot);
            // Setting -1 forces the first UpdateSkin to apply even when the profile skin is 0,
            // which the same-id check would otherwise skip.
            skinId = -1;
            UpdateSkin(Boot.Data.Profile.skin);
            Boot.UIRoot.Skins.OnSkinChanged += UpdateSkin;
            Boot.UIRoot.Emodji.OnEmodjiChanged += PlayEmodji;
        }

        protected override void OnUnload()
        {
            Boot.UIRoot.Skins.OnSkinChanged -= UpdateSkin;
            Boot.UIRoot.Emodji.OnEmodjiChanged -= PlayEmodji;
            skin.Despawn();
            skin = null;
        }

        public void UpdateSkin(int id)
        {
            var data = Boot.Data.Game.GetSkin(id);
            // Unknown ids and the id already shown are ignored, so the skin is not reapplied
            // needlessly.
            if (skin == null || data == null || id == skinId)
                return;

            skinId = id;
            skin.SetSkin(data);
            skin.SetEmodjiId(Boot.Data.Profile.emodji);
            OnUpdateSkin();
        }

        public void SelectedEmodji()
        {
            skin.SetCancelEmodjiTrigger();
            skin.SetEmodjiId(Boot.Data.Profile.emodji);
        }

        private void PlayEmodji(int id)
        {
            var data = Boot.Data.Game.GetEmodji(id);
            if (data != null)
                skin.SetAndPlayEmodji(data);
        }

        protected virtual void OnUpdateSkin()
        {
        }
    }
}
