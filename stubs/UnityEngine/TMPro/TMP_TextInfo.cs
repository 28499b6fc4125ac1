// Stand-in for TMPro.TMP_TextInfo and TMP_LinkInfo (TextMesh Pro): the visible characters of a text and its links,
// parsed from the rich-text tags.
using System.Collections.Generic;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int linkCount;
        public TMP_LinkInfo[] linkInfo;

        public TMP_TextInfo(TMP_Text textComponent)
        {
            this.textComponent = textComponent;
            var links = new List<TMP_LinkInfo>();
            var raw = textComponent.text;
            var visible = 0;
            var open = -1;
            for (var i = 0; i < raw.Length; i++)
            {
                // Any text from '<' up to the next '>' is dropped from the visible count as a tag,
                // even if it is not a tag that is recognised, whereas TextMesh Pro shows invalid
                // tags as plain text.
                var end = raw[i] == '<' && textComponent.richText ? raw.IndexOf('>', i) : -1;
                if (end < 0)
                {
                    visible++;
                    continue;
                }
                var tag = raw.Substring(i + 1, end - i - 1);
                if (tag.StartsWith("link="))
                {
                    var id = tag.Substring(5).Trim('"', '\'');
                    links.Add(new TMP_LinkInfo(textComponent, id, visible, i + 6, tag.Length - 5));
                    open = links.Count - 1;
                }
                else if (tag == "/link" && open >= 0)
                {
                    links[open] = links[open].Closed(raw, visible, end + 1);
                    open = -1;
                }
                i = end;
            }
            characterCount = visible;
            linkCount = links.Count;
            linkInfo = links.ToArray();
        }
    }

    public struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int hashCode;
        public int linkIdFirstCharacterIndex;
        public int linkIdLength;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        private string _id;
        private string _text;
        private int _rawTextStart;

        internal TMP_LinkInfo(TMP_Text textComponent, string id, int firstVisible, int idIndex, int idLength)
        {
            this.textComponent = textComponent;
            // The string's own GetHashCode is used here, which differs from the hash of the link
            // id that TextMesh Pro computes itself.
            hashCode = id.GetHashCode();
            linkIdFirstCharacterIndex = idIndex;
            linkIdLength = idLength;
            linkTextfirstCharacterIndex = firstVisible;
            linkTextLength = 0;
            _id = id;
            _text = string.Empty;
            _rawTextStart = idIndex + idLength + 1;
        }

        internal TMP_LinkInfo Closed(string raw, int visibleEnd, int rawEnd)
        {
            var result = this;
            result.linkTextLength = visibleEnd - linkTextfirstCharacterIndex;
            var closeTag = raw.LastIndexOf("</link>", rawEnd - 1, System.StringComparison.Ordinal);
            var inner = closeTag > _rawTextStart ? raw.Substring(_rawTextStart, closeTag - _rawTextStart) : string.Empty;
            result._text = System.Text.RegularExpressions.Regex.Replace(inner, "<[^>]*>", string.Empty);
            return result;
        }

        public string GetLinkID()
        {
            return _id ?? string.Empty;
        }
    }
}
