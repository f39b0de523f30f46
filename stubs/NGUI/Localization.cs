// Stand-in for NGUI's Localization (the project's copy, with the DetectLanguage/AfterLoad hooks): texts by key from
// the CSV text asset "Localization" (first row KEY and the language names, then one key a row).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Localization : MonoBehaviour {
    const string PrefsKey = "Language";

    static bool mLoaded;
    static string[] mLanguages;
    static readonly Dictionary<string, string[]> mDict = new Dictionary<string, string[]>();
    static string mLanguage;
    static int mIndex;

    // The language names of the CSV's first row; null when there is no table.
    public static string[] knownLanguages { get { Load(); return mLanguages; } }

    // The current language: the first known one until another is chosen. A known language is selected and saved
    // in PlayerPrefs; an unknown one is refused.
    public static string language {
        get {
            Load();
            return mLanguage ?? (mLanguages != null && mLanguages.Length > 0 ? mLanguages[0] : null);
        }
        set {
            Load();
            int index = mLanguages != null && value != null ? Array.IndexOf(mLanguages, value) : -1;
            if (index < 0) {
                Debug.LogWarning("Localization: unknown language '" + value + "'");
                return;
            }
            mLanguage = value;
            mIndex = index;
            PlayerPrefs.SetString(PrefsKey, value);
        }
    }

    // The text of key in the current language, or the key itself when there is none.
    public static string Get(string key) {
        Load();
        string[] texts;
        if (key != null && mDict.TryGetValue(key, out texts) && mIndex < texts.Length && texts[mIndex] != "")
            return texts[mIndex];
        return key;
    }

    void Awake() {
        Load();
        language = DetectLanguage();
        AfterLoad();
    }

    // The start language: the saved choice, else the first known one.
    protected virtual string DetectLanguage() { return PlayerPrefs.GetString(PrefsKey, language); }

    protected virtual void AfterLoad() { }

    static void Load() {
        if (mLoaded) return;
        mLoaded = true;
        var asset = Resources.Load("Localization") as TextAsset;
        if (asset == null) {
            Debug.LogWarning("Localization: no text asset 'Localization'");
            return;
        }
        var rows = ReadCsv(asset.text);
        if (rows.Count == 0) return;
        var header = rows[0];
        int count = 1;
        while (count < header.Count && header[count] != "") count++;
        mLanguages = header.GetRange(1, count - 1).ToArray();
        for (int i = 1; i < rows.Count; i++) {
            var row = rows[i];
            if (row[0] == "") continue;
            var texts = new string[mLanguages.Length];
            for (int j = 0; j < texts.Length; j++) texts[j] = j + 1 < row.Count ? row[j + 1] : "";
            mDict[row[0]] = texts;
        }
    }

    // Rows of cells; a quoted cell may hold commas, line breaks and "" for a quote.
    static List<List<string>> ReadCsv(string text) {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++) {
            char c = text[i];
            if (quoted) {
                if (c != '"') cell.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                else quoted = false;
            } else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
            else if (c == '\r' || c == '\n') {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(cell.ToString());
                cell.Clear();
                rows.Add(row);
                row = new List<string>();
            } else if (c != '\uFEFF') cell.Append(c);
        }
        if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
        return rows;
    }
}
