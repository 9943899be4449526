/*
 * Holds named values of three kinds, int, bool and string, in separate dictionaries, so one key
 * can hold one value of each kind at once. ScreenManager keeps one in its extras field.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrData {
    private Dictionary<string, int> ints = new Dictionary<string, int>();
    private Dictionary<string, bool> bools = new Dictionary<string, bool>();
    private Dictionary<string, string> strings = new Dictionary<string, string>();

    /// <summary>
    /// Adding an existing key overwrites its value instead of throwing.
    /// </summary>
    public void AddInt(string key, int value) {
        if (!ints.ContainsKey(key)) {
            ints.Add(key, value);
        } else {
            ints[key] = value;
        }
    }

    public void AddBool(string key, bool value) {
        if (!bools.ContainsKey(key)) {
            bools.Add(key, value);
        } else {
            bools[key] = value;
        }
    }
    
    public void AddString(string key, string value) {
        if (!strings.ContainsKey(key)) {
            strings.Add(key, value);
        } else {
            strings[key] = value;
        }
    }

    /// <summary>
    /// The getters use the dictionary indexer, so a key never added throws KeyNotFoundException.
    /// </summary>
    public string GetString(string key) { return strings[key]; }
    public int GetInt(string key) { return ints[key]; }
    public bool GetBool(string key) { return bools[key]; }
}
