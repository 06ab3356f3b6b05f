/*
 * Chooses where a radio drop lands. It first removes the fixed candidate points (children of
 * fixedRandoms) that lie outside Boot.Stager's zone, then returns a random remaining point. Only
 * when none remain does it sample up to 100 random spots around the centre. Each spot is tested by
 * moving this object there and casting five downward rays at the Ground layer. If no sample
 * passes, the centre itself is returned.
 */
namespace Battle_Royale {
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using System.Linq;
using Battle_Royale;


public class RandomRadioDropPlaceFinder : BaseObj {
    [SerializeField]
    Transform leftTop;
    [SerializeField]
    Transform rightTop;
    [SerializeField]
    Transform leftBottom;
    [SerializeField]
    Transform rightBottom;

    [SerializeField]
    Transform fixedRandoms;

    List<Transform> _points;


    void Awake() {
        // GetComponentsInChildren also returns fixedRandoms' own transform, so it is filtered out.
        _points = fixedRandoms.GetComponentsInChildren<Transform>().Where(a => a != fixedRandoms).ToList();
    }


    public Vector3 FindFreePlaceByCircle(float radius, Vector2 center) {
        var myCenter = new Vector3(center.x, transform.position.y, center.y);
        var dropPos = Vector3.zero;

        // Removal is permanent: a point found outside the zone once is never offered again on
        // later calls.
        _points.RemoveAll(a => !Boot.Stager.IsInZone(a.position));
        if(_points.Count != 0) {
            return _points[UnityEngine.Random.Range(0, _points.Count)].position;
        }


        Debug.Log("<color=yellow>dont have point in zone for radio drop!</color>");

        for(int i = 0; i < 100; i++) {
            // Each axis is uniform in -1..1, so offsets fill a square and can reach radius times
            // the square root of 2 from the centre at its corners.
            var rand = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));

            dropPos = myCenter + rand * UnityEngine.Random.Range(0, radius);

            if(IsRightPlace(dropPos)) {
                return dropPos;
            }
        }

        return myCenter;
    }

    bool IsRightPlace(Vector3 position) {
        // Only x and z change, so rays start from the same height; the object stays at the last
        // tested spot afterwards.
        transform.position = new Vector3(position.x, transform.position.y, position.z);

        var h1 = new RaycastHit();
        var h2 = new RaycastHit();
        var h3 = new RaycastHit();
        var h4 = new RaycastHit();
        var h5 = new RaycastHit();

        Physics.Raycast(leftTop.position, Vector3.down, out h1, 100, LayerMask.GetMask("Ground"));
        Physics.Raycast(rightTop.position, Vector3.down, out h2, 100, LayerMask.GetMask("Ground"));
        Physics.Raycast(leftBottom.position, Vector3.down, out h3, 100, LayerMask.GetMask("Ground"));
        Physics.Raycast(rightBottom.position, Vector3.down, out h4, 100, LayerMask.GetMask("Ground"));
        Physics.Raycast(transform.position, Vector3.down, out h5, 100, LayerMask.GetMask("Ground"));


        // A spot passes only when all five rays hit Ground within 100 units.
        if(h1.collider == null) return false;
        if(h2.collider == null) return false;
        if(h3.collider == null) return false;
        if(h4.collider == null) return false;
        if(h5.collider == null) return false;


        return true;
    }

}
}
