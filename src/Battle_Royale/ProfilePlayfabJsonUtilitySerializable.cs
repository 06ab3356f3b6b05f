/*
 * Holds profile values such as nick, money, skins, emodjis, slots and their upgrades, daily data,
 * lang, achievements and flags. They are kept as public fields of a [System.Serializable] class,
 * the form Unity's serializer reads and writes.
 */
namespace Battle_Royale {
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class ProfilePlayfabJsonUtilitySerializable 
{
	public string nick;
	public int skin;
	public int emodji;
	public int money;
	public DailyData daily;
	public DailyData dailyChristmas;
	[SerializeField]
	public List<int> skins;
	public List<int> emodjis;
	public List<int> slots;
	public int radios;
	public Battle_Royale.Localization.PseudoLanguage lang;
	public List<int> slotsUpgrade;
	public List<int> slotsVehiclesUpgrade;
	public bool adsOff;
	public List<int> achievements;
	public bool payer;
	public int battles;
}
}
