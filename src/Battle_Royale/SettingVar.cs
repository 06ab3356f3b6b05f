/*
 * Wraps one PlayerPrefs entry stored as a string. The constructor reads the saved value, or falls
 * back to a default formatted from the given string, bool, int or float. The typed getters parse
 * that string on every read. Every setter and Reset writes the new string to PlayerPrefs under
 * Name and then raises OnChanged.
 */
namespace Battle_Royale {
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;


public class SettingVar {
    string def;
    string val;

    /// <summary>
    /// The empty default delegate lets OnChanged() be invoked without a null check.
    /// </summary>
    public event VarHandler OnChanged = delegate {};


    public SettingVar(string name, string value) {
        Name = name;

        def = value;
        val = PlayerPrefs.GetString(Name, def);
    }

    public SettingVar(string name, bool value) {
        Name = name;

        def = (value)? "1" : "0";
        val = PlayerPrefs.GetString(Name, def);
    }

    public SettingVar(string name, int value) {
        Name = name;

        def = value.ToString();
        val = PlayerPrefs.GetString(Name, def);
    }

    public SettingVar(string name, float value) {
        Name = name;

        // The invariant culture keeps the decimal point as a dot, so "0.3" is stored the same way
        // on every device.
        def = value.ToString(CultureInfo.InvariantCulture);
        val = PlayerPrefs.GetString(Name, def);
    }


    public string Name { get; private set; }
    
    public string Str { get { return val; } }
    /// <summary>
    /// Bool goes through Int, so "0" and unparsable text are false while "1" or "2" are true.
    /// </summary>
    public bool Bool { get { return Int != 0; } }
    public int Int { get {
        int res = 0;

        // Text that is not an integer gives 0; e.g. "0.3" reads as 0.
        if(int.TryParse(val, out res)) return res;

        return 0;
    } }
    public float Float { get {
        float res = 0;

        // The invariant-culture parse is tried first, and the current-culture parse serves as a
        // fallback.
        if(float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out res) || float.TryParse(val, out res)) return res;

        return 0;
    } }


    public void Reset() {
        val = def;

        PlayerPrefs.SetString(Name, val);
        OnChanged();
    }

    public void SetStr(string _val) {
        val = _val;

        PlayerPrefs.SetString(Name, val);
        OnChanged();
    }

    public void SetBool(bool _val) {
        val = (_val)? "1" : "0";

        PlayerPrefs.SetString(Name, val);
        OnChanged();
    }

    public void SetInt(int _val) {
        val = _val.ToString();

        PlayerPrefs.SetString(Name, val);
        OnChanged();
    }

    public void SetFloat(float _val) {
        val = _val.ToString(CultureInfo.InvariantCulture);

        PlayerPrefs.SetString(Name, val);
        OnChanged();
    }
}
}
