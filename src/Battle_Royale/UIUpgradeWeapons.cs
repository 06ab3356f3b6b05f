/*
 * Drives the upgrade screen, which has one row per weapon slot and one per vehicle type, split
 * across two tabs. OnSpawn caches price tables, draws every row from the saved profile levels and
 * wires the tab and row buttons. A row click passes the next level's price to
 * Boot.Game.TryUpgrade. Its success callback logs analytics, raises the stored level through
 * Boot.Data and redraws that row. Weapon prices come from a level-indexed list. Vehicle price,
 * chance and time come from brakeManager per type and level, with a fixed top level of 5.
 * OnUpgardeSlotsChanged also triggers a full redraw.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.Common.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{ 
    public class UIUpgradeWeapons : BaseUI
    {
        /// <summary>
        /// Inspector-set widgets for one weapon row. Its position in dataWeapons is its index into
        /// Profile.slotsUpgrade, and type names the row for TryUpgrade and analytics.
        /// </summary>
        [System.Serializable]
        public class SlotUpgradeData
        {
            public Image progress;
            public ButtonAdvanced btn;
            public Text price;
            public Text stats; 
            public GameObject priceParent;
            public Text perText;
            public Image Icon;
            public SlotType type;
        }

        /// <summary>
        /// Inspector-set widgets for one vehicle row. Its position in dataVehicles indexes
        /// Profile.slotsVehiclesUpgrade, and type selects the brake data.
        /// </summary>
        [System.Serializable]
        public class SlotUpgradeVehiclesData
        {
            public Image progress;
            public ButtonAdvanced btn;
            public Text price;
            public GameObject priceParent;
            public Text perText;
            public Text percText;
            public Text timeText;
            public VehicleType type;
            public Image Icon;
        }

        [SerializeField]
        private List<SlotUpgradeData> dataWeapons;
        [SerializeField] 
        private List<SlotUpgradeVehiclesData> dataVehicles;

        [SerializeField] private ButtonAdvanced weaponsTabBtn;
        [SerializeField] private ButtonAdvanced vehiclesTabBtn;
        [SerializeField] private GameObject weaponsTab;
        [SerializeField] private GameObject vehiclesTab;
        
        [Header("Localization")]
        [SerializeField] private Text weapontTabTitle;
        [SerializeField] private Text vehiclesTabTitle;
        [SerializeField] private Text psedoWeapontTabTitle;
        [SerializeField] private Text psedoVehiclesTabTitle;
        private Localization localization;

        /// <summary>
        /// Entry n is the price of reaching level n, so Count-1 is the top level and the rows never
        /// read entry 0.
        /// </summary>
        private List<ObscuredInt> slotUpgradeWeaponsPrices;
        private List<ObscuredInt> slotUpgradeVehiclesPrices;
        private IBrakerManager brakeManager;
        
        protected override void OnSpawn()
        {
            brakeManager = Boot.BrakeManager;
            
            Boot.Data.OnUpgardeSlotsChanged += UpgardeSlotsChanged;
            // The price lists must be cached before the first UpgardeSlotsChanged call, because
            // drawing a weapon row indexes slotUpgradeWeaponsPrices.
            slotUpgradeWeaponsPrices = Boot.Data.Game.slotUpgradeWeaponsPrices;
            slotUpgradeVehiclesPrices = Boot.Data.Game.slotUpgradeVehiclesPrices;
            UpgardeSlotsChanged();
            
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            // Each tab button shows its own tab and hides the other.
            weaponsTabBtn.OnClick += (ButtonAdvanced) =>
            {
                weaponsTab.gameObject.SetActive(true);
                vehiclesTab.gameObject.SetActive(false);
            };
            
            vehiclesTabBtn.OnClick += (ButtonAdvanced) =>
            {
                weaponsTab.gameObject.SetActive(false);
                vehiclesTab.gameObject.SetActive(true);
            };
            
            // Each lambda captures its own data, since foreach variables are fresh per iteration,
            // and looks up the row index when clicked. The price for the next level is
            // prices[currentLevel+1], and the row changes only through TryUpgrade's success
            // callback.
            foreach (var data in dataWeapons)
            {
                data.btn.OnClick += (ButtonAdvanced) =>
                {
                    int index = dataWeapons.IndexOf(data);
                    Boot.Game.TryUpgrade(slotUpgradeWeaponsPrices[Boot.Data.Profile.slotsUpgrade[index]+1],
                        dataWeapons[index].type.ToString(),
                        ItemCategory.Weapon,
                        delegate { UpgradeWeaponsSlot(index, data, slotUpgradeWeaponsPrices); });
                };
            }
            
            // Works like the weapon rows, but the next level's price comes from brakeManager for
            // this vehicle type at currentLevel+1.
            foreach (var data in dataVehicles)
            {
                data.btn.OnClick += (ButtonAdvanced) =>
                {
                    int index = dataVehicles.IndexOf(data);
                    Boot.Game.TryUpgrade(brakeManager.GetBrakeData(data.type, Boot.Data.Profile.slotsVehiclesUpgrade[index] + 1).price,
                        dataVehicles[index].type.ToString(),
                        ItemCategory.Vehicle,
                        delegate { UpgradeVehiclesSlot(index, data); });
                };
            }
        }
        
        public void InitLocalization()
        {
            weapontTabTitle.text = localization.Get("upgradeWeapons");
            vehiclesTabTitle.text = localization.Get("vehicles");
            psedoWeapontTabTitle.text = localization.Get("upgradeWeapons");
            psedoVehiclesTabTitle.text = localization.Get("vehicles");
        }
        
        /// <summary>
        /// Draws one weapon row at level lvl. Below the top level, the price label shows the next
        /// level's cost. At lvl == Count-1 the price is hidden and the button is disabled and
        /// dimmed to half alpha. The bar fills lvl/(Count-1), so with six prices level 2 fills 0.4.
        /// </summary>
        public void SetSlotUpgradeData(int lvl, SlotUpgradeData data, List<ObscuredInt> slotUpgradePrices)
        {
            // Level 0 shows no +lvl% text. It sets interactable instead of enabled and leaves the
            // button image tint unchanged.
            if (lvl == 0)
            {
                data.price.text = slotUpgradePrices[lvl+1].ToString();
                data.btn.interactable = true;
                data.perText.color = new Color(1,1,1,1);
                data.Icon.color = new Color(1,1,1,1);
            }
            else
            {
                data.stats.text = "+"+lvl+"%";
                data.stats.gameObject.SetActive(true);

                // Count-1 is the last price entry, so at that level there is no next price to
                // show.
                if (lvl < slotUpgradePrices.Count-1)
                {
                    data.price.text = slotUpgradePrices[lvl+1].ToString();
                    data.btn.GetComponent<Image>().color = new Color(1,1,1,1);
                    data.Icon.color = new Color(1,1,1,1);
                    data.btn.enabled = true;
                    data.perText.color = new Color(1,1,1,1);
                }
                else
                {
                    data.priceParent.SetActive(false);
                    data.btn.GetComponent<Image>().color = new Color(1,1,1, 0.5f);
                    data.Icon.color = new Color(1,1,1,0.5f);
                    data.btn.enabled = false;
                    data.perText.color = new Color(1,1,1, 0.5f);
                }
            }
            
            var valueFill = (float) lvl / (slotUpgradePrices.Count-1);
            data.progress.fillAmount = valueFill;
        }
        
        /// <summary>
        /// Draws one vehicle row at level lvl. Chance and time show the current level's brake data,
        /// and the price label shows level lvl+1's price. Level 5 counts as the top: the price is
        /// hidden and the button disabled. The bar fills lvl/5, so level 3 fills 0.6.
        /// </summary>
        public void SetSlotUpgradeVehiclesData(int lvl, SlotUpgradeVehiclesData data)
        {
            
            data.percText.text = brakeManager.GetBrakeData(data.type, lvl).chance + "%";
            data.percText.gameObject.SetActive(true);
            
            data.timeText.text = brakeManager.GetBrakeData(data.type, lvl).time + "s";
            data.timeText.gameObject.SetActive(true);

            if (lvl == 0)
            {
                data.price.text = brakeManager.GetBrakeData(data.type, lvl+1).price.ToString();
                data.btn.interactable = true;
                data.perText.color = new Color(1,1,1,1);
                data.Icon.color = new Color(1,1,1,1);
            }
            else
            {
                if (lvl < 5)
                {
                    data.price.text = brakeManager.GetBrakeData(data.type, lvl+1).price.ToString();
                    data.btn.GetComponent<Image>().color = new Color(1,1,1,1);
                    data.Icon.color = new Color(1,1,1,1);
                    data.btn.enabled = true;
                    data.perText.color = new Color(1,1,1,1);
                }
                else
                {
                    data.priceParent.SetActive(false);
                    data.btn.GetComponent<Image>().color = new Color(1,1,1, 0.5f);
                    data.Icon.color = new Color(1,1,1,0.5f);
                    data.btn.enabled = false;
                    data.perText.color = new Color(1,1,1, 0.5f);
                }
            }
            
            var valueFill = (float)lvl / 5;
            data.progress.fillAmount = valueFill;
        }

        /// <summary>
        /// Runs after a successful purchase. The outcome event is logged before
        /// Boot.Data.UpgradeSlot, so it records the old level and the price of the next one. After
        /// the upgrade, the row is redrawn and the income event is logged, reading the stored level
        /// again along with the price at that level.
        /// </summary>
        private void UpgradeWeaponsSlot(int index, SlotUpgradeData data, List<ObscuredInt> slotUpgradePrices)
        {
            Boot.Analytics.Upgrade(data.type.ToString(), ItemCategory.Weapon, Boot.Data.Profile.slotsUpgrade[index], Boot.UIRoot.GetMainState.ToString());
            Boot.Analytics.ItemMovement("upgrade",
                ItemCategory.Weapon,
                data.type + "/level_" + Boot.Data.Profile.slotsUpgrade[index],
                PurchaseType.InGameCurrency, slotUpgradeWeaponsPrices[Boot.Data.Profile.slotsUpgrade[index] + 1],
                "outcome",
                -1);

            Boot.Data.UpgradeSlot(index);
            SetSlotUpgradeData(Boot.Data.Profile.slotsUpgrade[index], data, slotUpgradePrices);
            Boot.Analytics.ItemMovement("upgrade",
                ItemCategory.Weapon,
                data.type + "/level_" + Boot.Data.Profile.slotsUpgrade[index],
                PurchaseType.InGameCurrency, slotUpgradeWeaponsPrices[Boot.Data.Profile.slotsUpgrade[index]],
                "income",
                 1);

        }
        
        /// <summary>
        /// Vehicle counterpart of UpgradeWeaponsSlot, in the same order: log the outcome at the old
        /// level, raise the stored level, redraw, then log the income at the new level using
        /// brakeManager prices.
        /// </summary>
        private void UpgradeVehiclesSlot(int index, SlotUpgradeVehiclesData data)
        {
            Boot.Analytics.Upgrade(data.type.ToString(), ItemCategory.Vehicle, Boot.Data.Profile.slotsVehiclesUpgrade[index], Boot.UIRoot.GetMainState.ToString());
            Boot.Analytics.ItemMovement("upgrade",
                ItemCategory.Vehicle,
                data.type + "/level_" + Boot.Data.Profile.slotsVehiclesUpgrade[index],
                PurchaseType.InGameCurrency, brakeManager.GetBrakeData(data.type, Boot.Data.Profile.slotsVehiclesUpgrade[index] + 1).price,
                "outcome",
                -1);

            Boot.Data.UpgradeVehiclesSlot(index);
            SetSlotUpgradeVehiclesData(Boot.Data.Profile.slotsVehiclesUpgrade[index], data);
            
            Boot.Analytics.ItemMovement("upgrade",
                ItemCategory.Vehicle,
                data.type + "/level_" + Boot.Data.Profile.slotsVehiclesUpgrade[index],
                PurchaseType.InGameCurrency, brakeManager.GetBrakeData(data.type, Boot.Data.Profile.slotsVehiclesUpgrade[index]).price,
                "income",
                1);

        }
        
        /// <summary>
        /// Redraws every row from the profile. Weapon rows are skipped while slotsUpgrade is empty.
        /// Vehicle rows are always drawn and index slotsVehiclesUpgrade by row position.
        /// </summary>
        private void UpgardeSlotsChanged()
        {
            var upgardeList = Boot.Data.Profile.slotsUpgrade;

            foreach (var data in dataWeapons)
            {
                var index = dataWeapons.IndexOf(data);
                if (index >= 0 && upgardeList.Count > 0)
                {
                    SetSlotUpgradeData(upgardeList[index], data, slotUpgradeWeaponsPrices);
                }
            }

            var upgardeVehiclesList = Boot.Data.Profile.slotsVehiclesUpgrade;
            foreach (var data in dataVehicles)
            {
                var index = dataVehicles.IndexOf(data);

                SetSlotUpgradeVehiclesData(upgardeVehiclesList[index], data);
            }
        }
    }
}
