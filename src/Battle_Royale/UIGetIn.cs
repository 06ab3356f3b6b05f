/*
 * A screen-space button that lets the local player get into a vehicle. It follows the vehicle's UI
 * anchor on screen. It stops reacting to presses while the vehicle reports someone inside and
 * reacts again once they get out.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIGetIn : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnGetIn;

        private IVehicle _vehicle;

        public override int PreSpawn { get => 1; }

        protected override void OnSpawn()
        {
            btnGetIn.OnDown += OnInputGetIn;
            Deactivate();
        }

        void OnInputGetIn(ButtonAdvanced button)
        {
            // A press starts the break-in through BrakeManager only when the local player has a
            // character, a vehicle is set and empty, and BrakeManager allows a start.
            if (Boot.NetGame.SelfPlayer != null
                && Boot.NetGame.SelfPlayer.Character != null
                && _vehicle != null
                && !_vehicle.HasChar
                && Boot.BrakeManager.CanStartHack())
            {
                Boot.BrakeManager.Start(_vehicle);
            }
        }

        protected override void OnDespawn()
        {
            if (_vehicle != null)
            {
                _vehicle.InVehicle -= OnInCar;
                _vehicle.OutVehicle -= OnOutCar;
            }

            _vehicle = null;

            btnGetIn.OnDown -= OnInputGetIn;
        }

        public void SetVehicle(IVehicle vehicle)
        {
            // Unsubscribes from the previous vehicle first, so switching vehicles leaves no
            // handlers on the old one; passing null just detaches.
            if (_vehicle != null)
            {
                _vehicle.InVehicle -= OnInCar;
                _vehicle.OutVehicle -= OnOutCar;
            }

            _vehicle = vehicle;

            if (_vehicle != null)
            {
                _vehicle.InVehicle += OnInCar;
                _vehicle.OutVehicle += OnOutCar;
            }
        }

        public void OnInCar(object sender, EventArgs e)
        {
            btnGetIn.OnDown -= OnInputGetIn;
        }

        public void OnOutCar(object sender, EventArgs e)
        {
            btnGetIn.OnDown += OnInputGetIn;
        }

        void Update()
        {
            if (_vehicle == null) return;

            // WorldToScreenPoint returns pixel coordinates, which are written straight into the
            // transform position.
            transform.position = Boot.CamMain.Cam.WorldToScreenPoint(_vehicle.UIPos.position);
        }
    }
}
