/*
 * Serves as Photon's IPunPrefabPool. It spawns PhotonObj instances by prefab id through Boot.Spawn
 * and places them at the requested pose. Destroyed objects are returned through PhotonDespawn, and
 * null objects are ignored.
 */
namespace Battle_Royale {
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using Battle_Royale;


public class PhotonPrefabPool : BaseObj, IPunPrefabPool {
    public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation) {
        var go = Boot.Spawn<PhotonObj>(prefabId);
        go.transform.SetPositionAndRotation(position, rotation);
        return go.gameObject;
    }

    public void Destroy(GameObject gameObject) {
        if(gameObject == null) {
            return;
        }
        gameObject.GetComponent<PhotonObj>().PhotonDespawn();
    }
}
}
