/*
 * Maps text keys to display strings. Init fills a dictionary from the serialized items, and Get
 * returns the stored text, or the key itself when it is absent, including before Init.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class I18nItem
{
    public string key;
    public string text;
}

[CreateAssetMenu(fileName = "I18n", menuName = "Data/I18n", order = 0)]
public class I18n : ScriptableObject
{
    public I18nItem[] items;
    private Dictionary<string, string> dic = new Dictionary<string, string>();

    public void Init()
    {
        dic.Clear();
        foreach (var item in items)
        {
            // A duplicate key keeps the later text.
            dic[item.key] = item.text;
        }
    }

    public string Get(string key)
    {
        string text;
        if (dic.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }
}
