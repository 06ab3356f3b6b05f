/*
 * A networked pickup on the ground that holds a list of items, synchronized as a flat int array of
 * triples. The owner calls NetWorldItemData with the array. If the array holds no usable item, the
 * object is destroyed; otherwise a buffered RPC makes every client parse it into Data. While
 * spawned, a trigger collider tells any Character that steps in or out, and that character's
 * Pickup refreshes. Spawning also starts a highlight animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class BaseDrop : PhotonObj, IWorldItem
    {
        protected List<ItemData> data = new List<ItemData>();

        public List<ItemData> Data
        {
            get
            {
                return data;
            }
        }

        [SerializeField]
        private ColliderTrigger _trigger;

        /// <summary>
        /// Removes the same handlers OnPhotonSpawn adds, so each spawn holds one subscription and a
        /// despawned drop no longer notifies characters.
        /// </summary>
        protected override void OnPhotonDespawn()
        {
            _trigger.TriggerEnter -= OnTriggerEnterEvent;

            _trigger.TriggerExit -= OnTriggerExitEvent;
            _trigger.gameObject.SetActive(false);
            data.Clear();
        }

        private Animation illuminatorAnimation;
        private MapItemIlluminator mapItemIlluminator;
        private void InitIlluminator()
        {
            illuminatorAnimation = gameObject.GetComponent<Animation>();
            if (illuminatorAnimation == null)
            {
                illuminatorAnimation = gameObject.AddComponent<Animation>();
            }
            illuminatorAnimation.clip = Boot.Data.Game.illuminatorAnimation;
            illuminatorAnimation.AddClip(illuminatorAnimation.clip, illuminatorAnimation.clip.name);
            illuminatorAnimation.Play();

            mapItemIlluminator = gameObject.GetComponent<MapItemIlluminator>();
            // Added only when the object does not have one yet, so repeated spawns do not stack
            // components.
            if (mapItemIlluminator == null)
                gameObject.AddComponent<MapItemIlluminator>();
        }

        protected override void OnPhotonSpawn()
        {
            _trigger.TriggerEnter += OnTriggerEnterEvent;

            _trigger.TriggerExit += OnTriggerExitEvent;
            _trigger.gameObject.SetActive(true);

            photonView = GetComponent<PhotonView>();

            // Clearing on spawn as well as despawn means items arrive only from RpcWorldItemData
            // after this spawn.
            data.Clear();
            InitIlluminator();
        }

        public static void NetWorldItemDataBase(int[] raw, out bool empty)
        {
            // Each triple is (item type, id, count), and the loop covers Length / 3 full triples,
            // so up to two trailing values are ignored. empty stays true only if no triple is
            // usable: a weapon needs a count of 0 or more, a medkit or jacket an id above 0. For
            // example, a single medkit triple with id 0 leaves empty true.
            empty = true;
            var len = (raw.Length / 3);
            for (var i = 0; i < len; i++)
            {
                var itemType = (ItemType)raw[i * 3 + 0];
                var itemId = raw[i * 3 + 1];
                var itemCount = raw[i * 3 + 2];

                switch (itemType)
                {
                    case ItemType.Weapon:
                        if (itemCount >= 0)
                        {
                            // if count <0 then we have info about drop place
                            // there is no such thing as drop place
                            // so we remove drop
                            empty = false;
                        }
                        break;
                    case ItemType.Medkit:
                        if (itemId > 0)
                        {
                            empty = false;
                        }
                        break;
                    case ItemType.Jacket:
                        if (itemId > 0)
                        {
                            empty = false;
                        }
                        break;
                    default:
                        // Any other item type throws, so the array may hold only these three
                        // types.
                        throw new Exception("Unsupported Item Type " + itemType);
                }
            }
        }

        public void NetWorldItemData(int[] raw)
        {
            // An empty array skips the check and counts as empty at once.
            var empty = (raw.Length == 0);
            if (!empty)
            {
                NetWorldItemDataBase(raw, out empty);
            }

            if (empty)
            {
                // Nothing is left to pick up, so the networked object is removed for everyone
                // instead of sending data.
                PhotonNetwork.Destroy(photonView);
                return;
            }

            // Buffered via the server, so the sender receives the RPC too and clients joining
            // later still get the items.
            photonView.RPC("RpcWorldItemData", PhotonTargets.AllBufferedViaServer, (object)raw);
        }

        [PunRPC]
        public void RpcWorldItemData(int[] raw)
        {
            // ParseRawItemsData clears Data and refills it with the usable triples.
            DataUtils.ParseRawItemsData(raw, data);
        }

        public int OwnerId
        {
            get
            {
                // Both ids read -1 when there is no PhotonView.
                if (photonView != null)
                {
                    return photonView.ownerId;
                }
                return -1;
            }
        }
        public int ViewId
        {
            get
            {
                if (photonView != null)
                {
                    return photonView.viewID;
                }
                return -1;
            }
        }

        private void OnTriggerEnterEvent(object sender, EventArgsGeneric<Collider> e)
        {
            // Colliders without a Character are ignored.
            var character = e.SomeObject.GetComponent<Character>();
            if (character == null)
            {
                return;
            }
            character.Pickup.StepOnWorldItem(this);
            character.Pickup.UpdatePickup();
        }

        private void OnTriggerExitEvent(object sender, EventArgsGeneric<Collider> e)
        {
            var character = e.SomeObject.GetComponent<Character>();
            if (character == null)
            {
                return;
            }
            character.Pickup.StepOutWorldItem(this);
            character.Pickup.UpdatePickup();
        }
    }
}
