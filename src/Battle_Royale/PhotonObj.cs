/*
 * Base class that adds Photon network ownership and spawn state to BaseObj. Photon calls
 * OnPhotonInstantiate, which caches the PhotonView and raises OnPhotonSpawn. PhotonDespawn runs
 * OnPhotonDespawn before it clears that state and despawns the object.
 */
using UnityEngine;
using ExitGames.Client.Photon;

namespace Battle_Royale
{
    public abstract class PhotonObj : BaseObj
    {
        private bool photonSpawned;
        protected PhotonView photonView = null;

        public bool PhotonSpawned => photonSpawned;
        /// <summary>
        /// Both IsMine and NotMine are false while no PhotonView is cached, so an object that is
        /// not spawned counts as neither its own nor another's.
        /// </summary>
        public virtual bool IsMine => photonView && photonView.isMine;
        public virtual bool NotMine => photonView && !photonView.isMine;
        public bool IsMaster => PhotonNetwork.isMasterClient;

        public void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            photonView = GetComponent<PhotonView>();
            photonSpawned = true;
            OnPhotonSpawn();
        }

        public void PhotonDespawn()
        {
            OnPhotonDespawn();
            photonView = null;
            photonSpawned = false;
            Despawn();
        }

        protected virtual void OnPhotonSpawn() { }
        protected virtual void OnPhotonDespawn() { }
    }
}
