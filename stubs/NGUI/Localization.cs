// Stands in for NGUI's Localization: reads the translation CSV (a KEY column, then one column per
// entry of knownLanguages), selects a column through `language` and looks keys up in it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    private static string[] mLanguages = new string[0];
    private static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
    private static string mLanguage;
    private static int mLanguageIndex = -1;

    /// <summary>
    /// The header's columns after KEY, in file order. The game's CSV starts with two columns that
    /// are not languages, so English is index 2.
    /// </summary>
    public static string[] knownLanguages
    {
        get { return mLanguages; }
    }

    /// <summary>
    /// Key to the row's cells after KEY, one per entry of knownLanguages (missing cells are empty).
    /// </summary>
    public static Dictionary<string, string[]> dictionary
    {
        get { return mDictionary; }
    }

    /// <summary>
    /// Setting a name that is not among knownLanguages leaves the language as it was. Enabled
    /// UILocalize labels are refreshed when the language changes.
    /// </summary>
    public static string language
    {
        get { return mLanguage; }
        set
        {
            int index = System.Array.IndexOf(mLanguages, value);
            if (index < 0 || value == mLanguage)
            {
                return;
            }
            mLanguage = value;
            mLanguageIndex = index;
            foreach (UILocalize localize in Object.FindObjectsOfType<UILocalize>())
            {
                if (localize.enabled)
                {
                    localize.Localize();
                }
            }
        }
    }

    /// <summary>
    /// The column of the current language in knownLanguages, or -1 when none is selected.
    /// </summary>
    public static int GetCurrentLanguageIndex()
    {
        return mLanguageIndex;
    }

    /// <summary>
    /// Replaces the languages and the dictionary with the CSV's. Returns false for a missing or
    /// empty asset. A selected language keeps its name and takes its column in the new header.
    /// </summary>
    public static bool LoadCSV(TextAsset asset)
    {
        if (asset == null || string.IsNullOrEmpty(asset.text))
        {
            return false;
        }
        List<List<string>> rows = ReadCSV(asset.text);
        if (rows.Count == 0 || rows[0].Count < 2)
        {
            return false;
        }
        List<string> header = rows[0];
        mLanguages = header.GetRange(1, header.Count - 1).ToArray();
        mDictionary = new Dictionary<string, string[]>();
        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            if (row[0].Length == 0)
            {
                continue;
            }
            string[] values = new string[mLanguages.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = i + 1 < row.Count ? row[i + 1] : string.Empty;
            }
            mDictionary[row[0]] = values;
        }
        mLanguageIndex = System.Array.IndexOf(mLanguages, mLanguage);
        if (mLanguageIndex < 0)
        {
            mLanguage = null;
        }
        return true;
    }

    /// <summary>
    /// The key's text in the current language, or the key itself when there is none.
    /// </summary>
    public static string Get(string key)
    {
        string[] values;
        if (key != null && mDictionary.TryGetValue(key, out values) && mLanguageIndex >= 0 && mLanguageIndex < values.Length)
        {
            return values[mLanguageIndex];
        }
        return key;
    }

    public static bool Exists(string key)
    {
        return key != null && mDictionary.ContainsKey(key);
    }

    /// <summary>
    /// Rows of cells. Cells are split at commas; a cell starting with a quote runs to the closing
    /// quote and may hold commas, line breaks and doubled quotes (""). Blank lines are skipped.
    /// </summary>
    private static List<List<string>> ReadCSV(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        int i = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;
        for (; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"')
                {
                    cell.Append(c);
                }
                else if (i + 1 < text.Length && text[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (c == '"' && cell.Length == 0)
            {
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(cell.ToString());
                cell.Length = 0;
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                EndRow(rows, row, cell);
                row = new List<string>();
            }
            else
            {
                cell.Append(c);
            }
        }
        EndRow(rows, row, cell);
        return rows;
    }

    private static void EndRow(List<List<string>> rows, List<string> row, StringBuilder cell)
    {
        row.Add(cell.ToString());
        cell.Length = 0;
        if (row.Count > 1 || row[0].Length > 0)
        {
            rows.Add(row);
        }
    }
}
