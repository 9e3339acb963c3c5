// Engine stand-in: TextMeshPro text components keeping their text, its <link> regions and a plain one-line layout.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [RequireComponent(typeof(RectTransform))]
    public partial class TMP_Text : MaskableGraphic
    {
        string content = "";
        TMP_TextInfo info;

        public virtual string text { get => content; set { content = value ?? ""; info = null; } }
        public Vector4 margin { get; set; }
        /// <summary>Rebuilt from the text when read after a change.</summary>
        public TMP_TextInfo textInfo => info ??= new TMP_TextInfo(content);
    }

    public partial class TextMeshProUGUI : TMP_Text { }

    /// <summary>Visible characters (rich-text tags stripped) and the link regions among them.</summary>
    public partial class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;

        internal TMP_TextInfo(string text)
        {
            var links = new List<TMP_LinkInfo>();
            int open = -1, characterCount = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int end = text[i] == '<' ? text.IndexOf('>', i) : -1;
                if (end < 0) { characterCount++; continue; }
                var tag = text.Substring(i + 1, end - i - 1);
                if (tag.StartsWith("link="))
                {
                    links.Add(new TMP_LinkInfo { id = tag.Substring(5).Trim('"', '\''), linkTextfirstCharacterIndex = characterCount });
                    open = links.Count - 1;
                }
                else if (tag == "/link" && open >= 0)
                {
                    var l = links[open];
                    l.linkTextLength = characterCount - l.linkTextfirstCharacterIndex;
                    links[open] = l;
                    open = -1;
                }
                i = end;
            }
            linkInfo = links.ToArray();
        }
    }

    public partial struct TMP_LinkInfo
    {
        internal string id;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        public string GetLinkID() => id;
    }

    public static partial class TMP_TextUtilities
    {
        /// <summary>Width of one character cell of the stand-in's layout: one line from the rect's left edge.</summary>
        internal const float CharacterWidth = 10f;

        /// <summary>Index into textInfo.linkInfo of the link under the point, or -1. Screen and world
        /// coordinates coincide here (an overlay canvas); the camera is not used.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            var rt = text.rectTransform;
            var local = rt.InverseTransformPoint(position);
            var rect = rt.rect;
            if (local.y < rect.yMin || local.y > rect.yMax || local.x < rect.xMin) return -1;
            int cell = (int)((local.x - rect.xMin) / CharacterWidth);
            var links = text.textInfo.linkInfo;
            for (int i = 0; i < links.Length; i++)
                if (cell >= links[i].linkTextfirstCharacterIndex && cell < links[i].linkTextfirstCharacterIndex + links[i].linkTextLength) return i;
            return -1;
        }
    }
}
