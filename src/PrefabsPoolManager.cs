/*
 * Loads a text resource and turns each [LEVEL]-separated block into a dictionary entry, whose key
 * is the block's first line and whose value is the remaining lines, trimmed.
 */
using UnityEngine;
using System.Collections.Generic;
public class PrefabsPoolManager : MonoBehaviour
{
    public string path;
    public Dictionary<string, List<string>> levelPrefabsNames = new Dictionary<string, List<string>>();
    public void SetupAllPrefabsNames(string prefabsPath)
    {
        TextAsset ta = Resources.Load(prefabsPath) as TextAsset;
        string[] blocks = GetTextBlock(ta.text, "[LEVEL]");
        for (int i = 0; i < blocks.Length; i++)
        {
            string[] parts = SplitTextBlock(blocks[i]);
            List<string> strs = new List<string>();
            // Empty lines, such as one left by a trailing newline, are kept as empty names.
            for (int j = 1; j < parts.Length; j++)
            {
                strs.Add(parts[j].Trim());
            }
            string key = parts[0].Trim();
            // Dictionary.Add throws if two blocks share a key.
            levelPrefabsNames.Add(key, strs);
        }
    }
    string[] GetTextBlock(string s, string separator)
    {
        return s.Split(new string[] { separator }, System.StringSplitOptions.RemoveEmptyEntries);
    }
    string[] SplitTextBlock(string s)
    {
        return s.Split('\n');
    }
}
