/*
 * Runs the local player's vehicle break-in minigame. A built-in table gives, per vehicle type and
 * upgrade level, a success chance in percent, a duration and a price. Start reads the level from
 * the profile's vehicle upgrades, rolls the outcome up front and shows the hack menu. When the
 * menu's callback fires, it puts the player in the vehicle on success. isProcess blocks
 * overlapping hacks until that callback or ResetHack clears it, and skill values are stored apart
 * in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class BrakerData
    {
        public int chance;
        public float time;
        public int price;
    }

    public class BrakerManager : IBrakerManager
    {
        /// <summary>
        /// Index into the profile's slotsVehiclesUpgrade. The order here (Baggy, Apc, Jeep, Tank)
        /// differs from the order the tables are built in, and a type missing from the map throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<VehicleType, int> conformityTypeToIndex = new Dictionary<VehicleType, int> { 
            [VehicleType.Baggy] = 0,
            [VehicleType.Apc] = 1,
            [VehicleType.Jeep] = 2,
            [VehicleType.Tank] = 3
        };

        private bool isProcess;
        
        /// <summary>
        /// Levels 0 to 5 per type. In every table, chance rises from 30 to 80 in steps of 10 and
        /// time falls from 4.5 to 2 in steps of 0.5; only the prices differ. A level outside 0 to 5
        /// throws KeyNotFoundException in GetBrakeData.
        /// </summary>
        private Dictionary<VehicleType, Dictionary<int, BrakerData>> _data = new Dictionary<VehicleType, Dictionary<int, BrakerData>>();

        public BrakerManager()
        {
            var baggy = new Dictionary<int, BrakerData>
            {
                [0] =  new BrakerData { chance =  30, time = 4.5f, price = 0   },
                [1] =  new BrakerData { chance =  40, time = 4f, price = 800   },
                [2] =  new BrakerData { chance =  50, time = 3.5f, price = 1200   },
                [3] =  new BrakerData { chance =  60, time = 3f, price = 2000   },
                [4] =  new BrakerData { chance =  70, time = 2.5f, price = 3200   },
                [5] =  new BrakerData { chance =  80, time = 2f, price = 4800   }
            };
            _data.Add(VehicleType.Baggy, baggy);
            
            var jeep = new Dictionary<int, BrakerData>
            {
                [0] =  new BrakerData { chance =  30, time = 4.5f, price = 0   },
                [1] =  new BrakerData { chance =  40, time = 4f, price = 1000   },
                [2] =  new BrakerData { chance =  50, time = 3.5f, price = 1500   },
                [3] =  new BrakerData { chance =  60, time = 3f, price = 2500   },
                [4] =  new BrakerData { chance =  70, time = 2.5f, price = 4000   },
                [5] =  new BrakerData { chance =  80, time = 2f, price = 6000   }
            };
            _data.Add(VehicleType.Jeep, jeep);
            
            var apc = new Dictionary<int, BrakerData>
            {
                [0] =  new BrakerData { chance =  30, time = 4.5f, price = 0   },
                [1] =  new BrakerData { chance =  40, time = 4f, price = 2000   },
                [2] =  new BrakerData { chance =  50, time = 3.5f, price = 3000   },
                [3] =  new BrakerData { chance =  60, time = 3f, price = 5000   },
                [4] =  new BrakerData { chance =  70, time = 2.5f, price = 8000   },
                [5] =  new BrakerData { chance =  80, time = 2f, price = 12000   }
            };
            _data.Add(VehicleType.Apc, apc);
            
            var tank = new Dictionary<int, BrakerData>
            {
                [0] =  new BrakerData { chance =  30, time = 4.5f, price = 0   },
                [1] =  new BrakerData { chance =  40, time = 4f, price = 4000   },
                [2] =  new BrakerData { chance =  50, time = 3.5f, price = 6000   },
                [3] =  new BrakerData { chance =  60, time = 3f, price = 10000   },
                [4] =  new BrakerData { chance =  70, time = 2.5f, price = 16000   },
                [5] =  new BrakerData { chance =  80, time = 2f, price = 24000   }
            };
            _data.Add(VehicleType.Tank, tank);
        }

        public int GetSkillValue(VehicleType type)
        {
            // The key is the enum name, for example "Tank", and defaults to 0.
            return PlayerPrefs.GetInt(type.ToString(), 0);
        }

        public void SetSkillValue(VehicleType type, int val)
        {
            PlayerPrefs.SetInt(type.ToString(), val);
        }

        public BrakerData GetBrakeData(VehicleType type, int lvl)
        {
            return _data[type][lvl];
        }

        public int GetIndexByType(VehicleType type)
        {
            return conformityTypeToIndex[type];
        }

        public int GetUpgradeVehiclesLvl(VehicleType type)
        {
            return Boot.Data.Profile.slotsVehiclesUpgrade[conformityTypeToIndex[type]];
        }

        public bool CanStartHack()
        {
            return !isProcess;
        }

        /// <summary>
        /// Does not check CanStartHack itself. The roll is an int from 1 to 100, since the maximum
        /// 101 is excluded, so chance 30 succeeds on 30 of 100 outcomes. The result returns before
        /// the menu finishes. Getting in waits for the callback and is skipped if the player has
        /// died or turned zombie by then.
        /// </summary>
        public bool Start(IVehicle vehicle)
        {
            isProcess = true;
            Boot.UIRoot.MenuHack.gameObject.SetActive(true);
            var upgradeIndex = GetUpgradeVehiclesLvl(vehicle.VehicleType);
            var data = GetBrakeData(vehicle.VehicleType, upgradeIndex);
            var randValue = UnityEngine.Random.Range(1, 101);
            bool isSuccess = randValue <= data.chance;
            Boot.UIRoot.MenuHack.StartHack(isSuccess, data.time, () =>
            {
                Boot.UIRoot.MenuHack.gameObject.SetActive(false);
                if (isSuccess && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null && !Boot.NetGame.SelfPlayer.Character.IsDead&& !Boot.NetGame.SelfPlayer.Character.IsZombi)
                {
                    Boot.NetGame.SelfPlayer.Character.InputGetIn(vehicle);
                }
                isProcess = false;
            });
            return isSuccess;
        }

        /// <summary>
        /// Ejects the local player from any vehicle, resets and hides the menu, and frees isProcess
        /// for a new hack. It assumes SelfPlayer.Character exists.
        /// </summary>
        public void ResetHack()
        {
            if(Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null)
                Boot.NetGame.SelfPlayer.Character.ActiveVehicle.GetOut();
            Boot.UIRoot.MenuHack.ResetHack();
            Boot.UIRoot.MenuHack.gameObject.SetActive(false);
            isProcess = false;
        }
    }
}
