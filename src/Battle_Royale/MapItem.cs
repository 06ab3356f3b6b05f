/*
 * A pickup in the world: a trigger collider that tells an entering or leaving Character's Pickup
 * component about itself, plus a list of ItemData it holds. Init seeds the list with a clone of
 * the prefab's item. NetWorldItemData sends the remaining contents to every client through
 * buffered RPCs, so clients that join later replay the latest state. Whenever the list is null or
 * empty, the object is deactivated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Battle_Royale
{
    public class MapItem : Photon.PunBehaviour, IWorldItem
    {
        [SerializeField]
        private ItemData item;

        private Animation illuminatorAnimation;
        private MapItemIlluminator mapItemIlluminator;
        private List<ItemData> data;
        private Collider coll;

        public List<ItemData> Data { get { return data; } }
        public ItemData prefabItemSettings { get { return item; } }

        /// <summary>
        /// -1 means there is no PhotonView on this object; ViewId below uses the same convention.
        /// </summary>
        public int OwnerId
        {
            get
            {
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
        public PhotonView PhotonView
        {
            get { return photonView; }
        }

        /// <summary>
        /// MapItemSpawner calls this after spawning a pooled instance. It has to run before Start,
        /// because CheckData in Start deactivates the object when it finds no data.
        /// </summary>
        public void Init() {
            data = new List<ItemData>() { (ItemData)item.Clone() };
            CheckData();
        }

        /// <summary>
        /// An empty array, or one that BaseDrop reports as empty, disables the item on all clients.
        /// Otherwise the raw array is broadcast and each client parses it into its own list. Both
        /// RPCs are buffered, so a late joiner receives them too.
        /// </summary>
        public void NetWorldItemData(int[] raw) {
            bool isEmpty = raw.Length == 0;

            if (!isEmpty) {
                BaseDrop.NetWorldItemDataBase(raw,out isEmpty);
            }
            if (isEmpty)
            {
                photonView.RPC("RpcDisableMapItem", PhotonTargets.AllBufferedViaServer);
            }
            else
            {
                photonView.RPC("RpcWorldItemData", PhotonTargets.AllBufferedViaServer, raw);
            }
        }

        [PunRPC]
        public void RpcDisableMapItem()
        {
            gameObject.SetActive(false);
        }

        [PunRPC]
        public void RpcWorldItemData(int[] raw) {
                DataUtils.ParseRawItemsData(raw, data);
                 
                CheckData();
        }
        void Awake() {
            coll = GetComponent<Collider>();
            coll.isTrigger = true;
            // Only Weapon, Medkit and Jacket prefabs are accepted; any other type throws while the
            // object wakes.
            switch (item.type) {
                case ItemType.Weapon: {
                        break;
                    }case ItemType.Medkit: {
                         break;
                    }case ItemType.Jacket: {
                         break;                     
                    } default: {
                        throw new Exception("Unsupported Item Type " + item.type);
                    }
            }
        }

        void Start() {
            InitIlluminator();
            CheckData();
        }

        void InitIlluminator() {
            illuminatorAnimation = gameObject.GetComponent<Animation>();
            if (illuminatorAnimation == null)
            {
                illuminatorAnimation = gameObject.AddComponent<Animation>();
            }
            // The shared clip from Boot.Data is also registered under its own name, then played.
            illuminatorAnimation.clip = Boot.Data.Game.illuminatorAnimation;
            illuminatorAnimation.AddClip(illuminatorAnimation.clip, illuminatorAnimation.clip.name);
            illuminatorAnimation.Play();

            mapItemIlluminator = gameObject.GetComponent<MapItemIlluminator>();
            if (mapItemIlluminator == null) {
                gameObject.AddComponent<MapItemIlluminator>();
            }
        }

        void CheckData() {
            if (data == null || data.Count == 0) {
                gameObject.SetActive(false);
            }
        }

        void OnTriggerEnter(Collider other) {
            Character character = other.GetComponent<Character>();

            if (character == null)
                return;

            character.Pickup.StepOnWorldItem(this);
            character.Pickup.UpdatePickup();
        }

        void OnTriggerExit(Collider other) {
            Character character = other.GetComponent<Character>();

            if ((character == null))
                return;

            character.Pickup.StepOutWorldItem(this);
            character.Pickup.UpdatePickup();
        }
    }
}
