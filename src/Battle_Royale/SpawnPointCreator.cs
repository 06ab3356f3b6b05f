/*
 * Rebuilds the item spawner's child spawn points from the pickups placed under the WeaponsPickups
 * object, then refreshes MapItemSpawner.spawnPoints. No item name is set on the points here;
 * MapItemSpawner assigns names at runtime.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle_Royale {
    [RequireComponent(typeof(MapItemSpawner))]
    public class SpawnPointCreator : MonoBehaviour
    {
        public void RemapSpawnPoints() {
            string spawnPointLayerName = "SpawnPoint";

            List<MapItem> staticWeaponPickups = GameObject.Find("WeaponsPickups").GetComponentsInChildren<MapItem>().ToList();

            GameObject itemSpawner = gameObject;
            MapItemSpawnPoint[] cachedSpawnPoints = itemSpawner.GetComponentsInChildren<MapItemSpawnPoint>();

            // Only children named SpawnPoint are removed, so points with other names survive.
            // DestroyImmediate removes them at once, before RecacheSpawnPoints searches the
            // children again.
            for (int i = 0; i < cachedSpawnPoints.Length; i++) {
                if (cachedSpawnPoints[i].name == spawnPointLayerName) {
                    DestroyImmediate(cachedSpawnPoints[i].gameObject);
                }
            }

            Dictionary<string, int> counter = new Dictionary<string, int>() { };

            for (int i = 0; i < staticWeaponPickups.Count; i++) {
                var item = staticWeaponPickups[i];

                // Counts pickups per item name for the log at the end; for example, three pickups
                // of one item log name:3.
                if (counter.ContainsKey(item.prefabItemSettings.name)) {
                    counter[item.prefabItemSettings.name] += 1;
                } else {
                    counter.Add(item.prefabItemSettings.name, 1);
                }

                // Each pickup gets a static trigger sphere of radius 50 at its position, on the
                // SpawnPoint layer and parented under the spawner.
                var gObj = new GameObject() {
                    isStatic = true,
                    layer = LayerMask.NameToLayer(spawnPointLayerName),
                    name = spawnPointLayerName,
                    transform = { position = item.transform.position },
                };
                gObj.AddComponent<MapItemSpawnPoint>();
                gObj.transform.SetParent(itemSpawner.transform);
                gObj.AddComponent<SphereCollider>();
                SphereCollider gObjColl = gObj.GetComponent<SphereCollider>();
                gObjColl.radius = 50;
                gObjColl.isTrigger = true;
            }
            RecacheSpawnPoints();
            foreach (var item in counter) {
                Debug.Log(item.Key + ":" + item.Value);
            }

        }

        public void RecacheSpawnPoints() {
            GameObject itemSpawner = gameObject;
            MapItemSpawner mapItemSpawner = itemSpawner.GetComponent<MapItemSpawner>();
            mapItemSpawner.spawnPoints.Clear();
            // GetComponentsInChildren without includeInactive skips inactive points. The points
            // found get ids 0, 1, 2 and so on, in hierarchy order.
            MapItemSpawnPoint[] cachedSpawnPoints = itemSpawner.GetComponentsInChildren<MapItemSpawnPoint>();
            int idSpawn = 0;

            foreach (var point in cachedSpawnPoints)
            {
                mapItemSpawner.spawnPoints.Add(point);
                point.id = idSpawn;
                idSpawn++;
            }

            Debug.Log("Cached " + cachedSpawnPoints.Length + " spawn points");

        }
    }
}
