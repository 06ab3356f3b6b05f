/*
 * Keeps the game's persisted settings in a lazily created singleton. The private constructor
 * creates one SettingVar per key with its default. Each is kept in vars for index access through
 * Count and Get, and is also exposed as a named property. Reset deletes every PlayerPrefs key, not
 * only these, and then resets each variable.
 */
namespace Battle_Royale {
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


//Save settings in PlayerPrefs
//Attention! We are storing all values as string

public class Settings {
    static Settings instance;
    public static Settings Inst {
        get {
            // The first access builds the instance, so every key is read from PlayerPrefs at that
            // moment.
            if(instance == null) instance = new Settings();

            return instance;
        }
    }

    /// <summary>
    /// Insertion order fixes the indexes Get accepts, from 0 to Count - 1.
    /// </summary>
    List<SettingVar> vars = new List<SettingVar>();

    Settings() {
        SettingVar v;

        v = new SettingVar("ad_shows", "0");
        vars.Add(v);
        AdShows = v;

        v = new SettingVar("custom_ad_shows", "0");
        vars.Add(v);
        CustomAdShows = v;


        v = new SettingVar("sensitivity", "0.3");
        vars.Add(v);
        Sensitivity = v;

        v = new SettingVar("controller", "1");
        vars.Add(v);
        Controller = v;

        v = new SettingVar("sound_volume", "1.0");
        vars.Add(v);
        SoundVolume = v;
        
        v = new SettingVar("music_volume", "1.0");
        vars.Add(v);
        MusicVolume = v;

        v = new SettingVar("music_active", "1");
        vars.Add(v);
        MusicActive = v;

        // The default of 2 makes QualityManager pick its high-quality parameters.
        v = new SettingVar("quality", "2");
        vars.Add(v);
        Quality = v;

        v = new SettingVar("currentOfferTurn", "0");
        vars.Add(v);
        CurrentOfferTurn = v;
    }


    public int Count { get { return vars.Count; } }
    public SettingVar Get(int index) { return vars[index]; }


    public SettingVar AdShows { get; private set; }
    public SettingVar CustomAdShows { get; private set; }

    public SettingVar Sensitivity { get; private set; }
    public SettingVar Controller { get; private set; }
    public SettingVar SoundVolume { get; private set; }
    public SettingVar MusicVolume { get; private set; }
    public SettingVar MusicActive { get; private set; }
    public SettingVar Quality { get; private set; }
    public SettingVar CurrentOfferTurn { get; private set; }


    public void Reset() {
        PlayerPrefs.DeleteAll();

        // Each SettingVar.Reset writes its default back, so these keys exist again after DeleteAll
        // and listeners are notified.
        for(int i = 0; i < vars.Count; i++) {
            vars[i].Reset();
        }
    }

}
}
