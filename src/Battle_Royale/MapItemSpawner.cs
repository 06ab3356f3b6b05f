/*
 * Decides which spawn points carry which item and spawns those items over Photon. Start registers
 * the singleton Instance, groups the prefabs under Resources/MapItems by item type, makes sure
 * each prefab has a pool, then assigns item names to randomly chosen points. When a point fires,
 * SpawnMapItem on the master client allocates a scene view ID and sends a buffered RPC. Every
 * client, including late joiners, then spawns the same item with the same ID. DespawnMapItems
 * returns all spawned items to the pool and releases their IDs.
 */
using UnityEngine; 
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Linq;
using System;
using ExitGames.Client.Photon;

namespace Battle_Royale
{
    public class MapItemSpawner : MonoBehaviour {      
        [SerializeField]
        private MapItemSpawnerSettings spawnerSettings;

        private List<MapItem> spawnedMapItems = new List<MapItem>();

        public List<MapItemSpawnPoint> spawnPoints = new List<MapItemSpawnPoint>();

        private Dictionary<ItemType, List<string>> mapItemNamesByItemTypes = new Dictionary<ItemType, List<string>>();

        /// <summary>
        /// Only prefabs of these types are grouped into mapItemNamesByItemTypes; prefabs of other
        /// types are still pre-spawned.
        /// </summary>
        private List<ItemType> availableItemTypes = new List<ItemType>() {
            ItemType.Weapon,
            ItemType.Jacket,
            ItemType.Medkit
        };

        private PhotonView photonView;

        public static MapItemSpawner Instance;

        void Start() {
            photonView = GetComponent<PhotonView>();
            Instance = this;
            foreach (var enumType in availableItemTypes) {
                mapItemNamesByItemTypes.Add(enumType, new List<string>());
            }

            var mapItems = Resources.LoadAll<MapItem>("MapItems");
            foreach (var item in mapItems) {
                if (mapItemNamesByItemTypes.ContainsKey(item.prefabItemSettings.type)) {
                    mapItemNamesByItemTypes[item.prefabItemSettings.type].Add(item.name);
                }

                if (!Boot.Instance.IsInizializedPool(item.name)) {                    
                    Boot.PreSpawn(Resources.Load("MapItems/" + item.name) as GameObject);
                }
            }
            
            Boot.ResourcesManager.ClearCategory(ResourceCategory.WeaponSkinMaterial);

            InitializeSpawner();
        }

        public static void DespawnMapItems()
        {
            if (Instance == null)
            {
                return;
            }
            // Each view is cleaned locally and its ID freed before the object goes back to the
            // pool. viewID is zeroed so a reused instance does not carry the old ID until
            // InstantiateMapItem assigns a new one.
            for (int i = 0; i < Instance.spawnedMapItems.Count; i++)
            {
                PhotonNetwork.networkingPeer.LocalCleanPhotonView(Instance.spawnedMapItems[i].photonView);
                PhotonNetwork.UnAllocateViewID(Instance.spawnedMapItems[i].photonView.viewID);
                Instance.spawnedMapItems[i].photonView.viewID = 0;

                Boot.Despawn(Instance.spawnedMapItems[i].gameObject);
            }
            Instance.spawnedMapItems.Clear();
            Debug.Log("DespawnMapItemSpawner");
        }

        /// <summary>
        /// Every point is first deactivated. Each configured copy then takes a random remaining
        /// point, which gets the item name and is reactivated, and points left over stay inactive.
        /// Example: 3 points and counts {A: 2, B: 2} fill all 3 points, skip the fourth copy and
        /// log 3/4.
        /// </summary>
        void InitializeSpawner() {
            List<MapItemSpawnPoint> usedSpawnPoints = new List<MapItemSpawnPoint>();

            foreach(MapItemSpawnPoint spawnPoint in spawnPoints)
            {
                usedSpawnPoints.Add(spawnPoint);
                spawnPoint.gameObject.SetActive(false);
                spawnPoint.isSpawned = false;
            }

            int countPoints = usedSpawnPoints.Count;
            int countItems = 0;

            foreach (KeyValuePair<string,int> item in spawnerSettings.GetMapItemCounts()) {
                int count = item.Value; 
                for (int i = 0; i < count; i++) {
                    countItems++;
                    if (usedSpawnPoints.Count != 0) {
                        int index = UnityEngine.Random.Range(0, usedSpawnPoints.Count);
                        var spawnPoint = usedSpawnPoints[index];
                        spawnPoint.mapItemName = item.Key;
                        spawnPoint.gameObject.SetActive(true);
                        usedSpawnPoints.RemoveAt(index);
                    }
                }
            }

            if (countPoints < countItems)
            {
                Debug.LogError("Спавн точек меньше чем итемов!" +countPoints+"/"+ countItems);
            }
        }

        public void SpawnMapItem(string itemName, Vector3 position) {
            // Non-master clients return here, so only the master client's point assignment leads
            // to spawns.
            if (PhotonNetwork.isMasterClient==false)
            {
                return;
            }
            int viewId = PhotonNetwork.AllocateSceneViewID();
            photonView.RPC("InstantiateMapItem", PhotonTargets.AllBufferedViaServer, position, itemName, viewId);
        }

        [PunRPC]
        public void InstantiateMapItem(Vector3 position, string mapItemName, int photonViewId) {
            MapItem gameBonus = Boot.Spawn(mapItemName).GetComponent<MapItem>();
            spawnedMapItems.Add(gameBonus);
            gameBonus.photonView.viewID = photonViewId;
            gameBonus.transform.position = position;
            gameBonus.Init();
        }

        /// <summary>
        /// Picks uniformly among the configured names and ignores their counts. Returns an empty
        /// string when no names are configured.
        /// </summary>
        public string GetRandomMapItemPrefabName() {
            List<string> availableItemNames = new List<string>();
            foreach(KeyValuePair<string,int> kvp in spawnerSettings.GetMapItemCounts())
            {
                availableItemNames.Add(kvp.Key);
            }

            if (availableItemNames.Count == 0) {
                return "";
            }
            return availableItemNames[UnityEngine.Random.Range(0, availableItemNames.Count)];
        }
    }
}
