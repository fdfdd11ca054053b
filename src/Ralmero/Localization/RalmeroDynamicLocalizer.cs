using System.Collections.Generic;
using UnityEngine;

namespace Ralmero.Localization
{
    /// <summary>
    /// The game's text table (Resources/Localization/en), loaded on first use. A key with no
    /// text is shown as the key itself.
    /// </summary>
    public static class RalmeroDynamicLocalizer
    {
        private static Dictionary<string, object> texts;

        public static string Get(string _key)
        {
            if (texts == null)
            {
                TextAsset table = Resources.Load<TextAsset>("Localization/en");
                texts = (table != null ? MiniJSON.Json.Deserialize(table.text) as Dictionary<string, object> : null)
                    ?? new Dictionary<string, object>();
            }
            object text;
            if (_key != null && texts.TryGetValue(_key, out text) && text is string)
            {
                return (string)text;
            }
            return _key;
        }
    }
}
