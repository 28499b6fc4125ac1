/*
 * Plain concatenates its parts with StringBuilder.Append, so a null part adds nothing. Each colour
 * or style property returns a new Line wrapping the previous text, so the last one named is
 * outermost: D.Plain("x").Red.Bold gives "<b><color=red>x</color></b>". Nothing is logged until
 * Log is called.
 */
using System.Text;
using UnityEngine;

// The game's short logger: D.Log(text), or D.Plain(parts).Red.Bold.Log() for a coloured rich-text line.
public static class D
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static Line Plain(params object[] parts)
    {
        var text = new StringBuilder();
        foreach (var part in parts)
        {
            text.Append(part);
        }
        return new Line(text.ToString());
    }

    public class Line
    {
        private readonly string _text;

        public Line(string text)
        {
            _text = text;
        }

        public Line Red => Wrap("<color=red>", "</color>");
        public Line Green => Wrap("<color=green>", "</color>");
        public Line Blue => Wrap("<color=blue>", "</color>");
        public Line Bold => Wrap("<b>", "</b>");
        public Line Italic => Wrap("<i>", "</i>");

        public void Log()
        {
            Debug.Log(_text);
        }

        private Line Wrap(string open, string close)
        {
            return new Line(open + _text + close);
        }
    }
}
