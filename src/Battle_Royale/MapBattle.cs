/*
 * On load, gathers the player spawns, bot waypoints, lobby waypoints and vehicles from the
 * children of serialized parents. It also keeps one occupied flag per bot waypoint. Queries pick
 * waypoints inside the safe zone, the XZ-nearest waypoint, or the nearest unclaimed landing point,
 * which they claim. Unloading despawns the map items.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class MapBattle : BaseMap
    {
        [SerializeField] private Transform playerSpawnsObj;
        [SerializeField] private Transform botWaypointsParent;
        [SerializeField] private Transform lobbyBotWaypointsParent;
        [SerializeField] private Transform carsParent;

        private List<PlayerSpawn> playerSpawns = new List<PlayerSpawn>();
        private List<Transform> _botWaypoints;
        private List<Transform> _lobbyBotWaypoints;
        private bool[] _occupiedPoints;
        private List<ITarget> _vehicles;

        public List<PlayerSpawn> PlayerSpawns { get { return playerSpawns; } }
        public List<ITarget> Cars { get { return _vehicles; } }

        protected override void OnLoad()
        {
            // Fills the existing playerSpawns list in place from the components under the spawn
            // parent.
            playerSpawnsObj.GetComponentsInChildren(playerSpawns);

            _botWaypoints = new List<Transform>();
            for (int i = 0; i < botWaypointsParent.childCount; i++)
            {
                _botWaypoints.Add(botWaypointsParent.GetChild(i));
            }

            _lobbyBotWaypoints = new List<Transform>();
            for (int i = 0; i < lobbyBotWaypointsParent.childCount; i++)
            {
                _lobbyBotWaypoints.Add(lobbyBotWaypointsParent.GetChild(i));
            }

            _vehicles = new List<ITarget>();
            // The cars parent is optional; without it the vehicle list stays empty.
            if (carsParent != null)
            {
                for (int i = 0; i < carsParent.childCount; i++)
                {
                    _vehicles.Add(carsParent.GetChild(i).gameObject.GetComponent<BaseVehicle>());
                }
            }

            // One flag per bot waypoint, at the same indices, all cleared at load.
            _occupiedPoints = new bool[_botWaypoints.Count];
            ClearPointsOccupation();       
        }

        protected override void OnUnload()
        {
            MapItemSpawner.DespawnMapItems();
        }

        public List<Transform> PointsInZone(float dist)
        {
            List<Transform> outer = new List<Transform>();

            _botWaypoints.ForEach(p =>
            {
                //2D check
                Vector2 pos = new Vector2(p.position.x, p.position.z);

                // Keeps a point whose margin inside the zone edge exceeds dist. With ZRadius 100,
                // a point 70 from the center has margin 30, so it is kept for dist 20.
                if (Boot.Stager.ZRadius - Vector2.Distance(pos, Boot.Stager.ZCenter) > dist)
                {
                    outer.Add(p);
                }
            });

            // If no point qualifies, one random waypoint is returned so the result is not empty.
            if (outer.Count == 0)
            {
                int rand = Random.Range(0, _botWaypoints.Count);

                outer.Add(_botWaypoints[rand]);
            }

            return outer;
        }

        public Transform XZClosestPoint(Vector3 pos)
        {
            Transform point = _botWaypoints[0];
            float minDist = float.MaxValue;

            foreach (var p in _botWaypoints)
            {
                // Squared ground-plane distance is enough for comparing points.
                float dist = Utils.PlaneDistSquared(p.position, pos);

                if (dist < minDist)
                {
                    point = p;
                    minDist = dist;
                }
            }

            return point;
        }

        public Transform GetBotLandingPoint(Vector3 pos)
        {
            // Defaults to the first waypoint; if every point is occupied, that waypoint is
            // returned without being claimed.
            Transform point = _botWaypoints[0];
            float minDist = float.MaxValue;
            int pointIndex = -1;

            for (int i = 0; i < _botWaypoints.Count; i++)
            {
                Transform waypoint = _botWaypoints[i];
                if (!_occupiedPoints[i])
                {
                    var dist = Utils.PlaneDistSquared(waypoint.position, pos);

                    if (dist < minDist)
                    {
                        point = waypoint;
                        minDist = dist;
                        pointIndex = i;
                    }
                }
            }

            if (pointIndex >= 0)
            {
                // Claims the point so later bots land elsewhere until ClearPointsOccupation runs.
                _occupiedPoints[pointIndex] = true;
            }

            return point;
        }

        public void ClearPointsOccupation()
        {
            for (int i = 0; i < _occupiedPoints.Length; i++)
            {
                _occupiedPoints[i] = false;
            }
        }

        public Transform RandomLobbyWaypoint()
        {
            return _lobbyBotWaypoints.RandomElement();
        }
    }
}
