/*
 * Contract for a vehicle: a state-change event plus enter and exit events, type and view id, exit
 * and UI transforms, occupancy and firing flags, a camera config, and enter, exit, reset and fire
 * actions.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public interface IVehicle
    {
        event Action<IVehicle> OnStateChanged;
        event EventHandler InVehicle;
        event EventHandler OutVehicle;
        VehicleType VehicleType { get; }
        int ViewId { get; }
        Transform Transform { get; }
        Transform GetOutPos { get; }
        Transform UIPos { get; }
        UIGetIn UIGetIn { get; }
        bool HasChar { get; }
        bool LackChar { get; }
        bool IsShowReticle { get; }
        bool CanShot { get; }
        ICameraConfig GetConfig();
        void GetIn();
        void GetOut();
        void Reset();
        void DoFire();
    }
}
