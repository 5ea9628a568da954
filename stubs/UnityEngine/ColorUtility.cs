// Stand-in for UnityEngine.ColorUtility (Unity engine): reads "#RGB", "#RRGGBB", "#RRGGBBAA" and the basic colour names.
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            // Unity knows more names, such as blue and cyan, and those return false here.
            if (htmlString[0] != '#')
            {
                switch (htmlString.ToLowerInvariant())
                {
                    case "white": color = Color.white; return true;
                    case "black": color = Color.black; return true;
                    case "red": color = Color.red; return true;
                    case "green": color = Color.green; return true;
                    case "yellow": color = Color.yellow; return true;
                    case "gray": case "grey": color = Color.gray; return true;
                    case "clear": color = Color.clear; return true;
                }
                return false;
            }
            string hex = htmlString.Substring(1);
            // A four-digit #RGBA string fails the length check below, though Unity reads it.
            if (hex.Length == 3) hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
            uint value;
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) return false;
            if (hex.Length == 6) value = (value << 8) | 0xFF;
            color = new Color((value >> 24 & 0xFF) / 255f, (value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }
    }
}
