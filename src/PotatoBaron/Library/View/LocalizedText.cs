using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.View
{
    /// <summary>
    /// Shows a key's format from the program's Resources/strings.txt (key=format lines), filled with
    /// the arguments, on its Text. An unknown key is shown as it is.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        private static Dictionary<string, string> _strings;

        public void SetText(string key, params object[] args)
        {
            if (_strings == null)
            {
                _strings = new Dictionary<string, string>();
                foreach (var line in Resources.Load<TextAsset>("strings").text.Split('\n'))
                {
                    var pair = line.TrimEnd('\r').Split('=', 2);
                    if (pair.Length == 2)
                    {
                        _strings[pair[0]] = pair[1];
                    }
                }
            }

            GetComponent<Text>().text = string.Format(_strings.TryGetValue(key, out var format) ? format : key, args);
        }
    }
}
