using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the player's texts by id. They are read from Resources/texts.txt, one "ID=text" line each.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager singleton;

    private Dictionary<string, string> texts = new Dictionary<string, string>();

    void Awake()
    {
        singleton = this;

        TextAsset asset = Resources.Load<TextAsset>("texts");
        foreach (string line in asset.text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            if (separator > 0)
                texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
        }
    }

    /// <summary>
    /// An id with no text is returned as it is, so that it shows where the text is missing.
    /// </summary>
    public string GetText(string id)
    {
        string text;
        return texts.TryGetValue(id, out text) ? text : id;
    }
}
