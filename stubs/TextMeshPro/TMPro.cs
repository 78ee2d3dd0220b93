// Stand-in for TextMeshPro (namespace TMPro): text with <link="id">...</link> spans; nothing is drawn.
// The text lies on one line across its RectTransform's rect, every visible character equally wide.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public virtual string text { get; set; }

        public TMP_TextInfo textInfo
        {
            // Parsed again from text on every read, unlike TextMeshPro, which fills textInfo when
            // it generates the text's mesh.
            get { return new TMP_TextInfo(text ?? string.Empty); }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public struct TMP_LinkInfo
    {
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string id;
        internal string linkText;

        public string GetLinkID()
        {
            return id;
        }

        public string GetLinkText()
        {
            return linkText;
        }
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_LinkInfo[] linkInfo;

        // Rich-text tags are not visible; each other character is.
        internal TMP_TextInfo(string text)
        {
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            StringBuilder linkText = null;
            TMP_LinkInfo link = new TMP_LinkInfo();
            for (int i = 0; i < text.Length; i++)
            {
                int close = text[i] == '<' ? text.IndexOf('>', i) : -1;
                if (close < 0)
                {
                    linkText?.Append(text[i]);
                    characterCount++;
                    continue;
                }
                string tag = text.Substring(i + 1, close - i - 1);
                if (tag.StartsWith("link="))
                {
                    link = new TMP_LinkInfo { id = tag.Substring(5).Trim('"', '\''), linkTextfirstCharacterIndex = characterCount };
                    linkText = new StringBuilder();
                }
                else if (tag == "/link" && linkText != null)
                {
                    link.linkText = linkText.ToString();
                    link.linkTextLength = characterCount - link.linkTextfirstCharacterIndex;
                    links.Add(link);
                    linkText = null;
                }
                i = close;
            }
            linkInfo = links.ToArray();
        }
    }

    public static class TMP_TextUtilities
    {
        /// <summary>
        /// The camera is ignored and the rect is neither scaled nor rotated, unlike TextMeshPro,
        /// which maps the point through the camera into the transform's plane.
        /// </summary>
        public static bool IsIntersectingRectTransform(RectTransform rectTransform, Vector3 position, Camera camera)
        {
            Rect r = ScreenRect(rectTransform);
            return position.x >= r.x && position.x <= r.x + r.width && position.y >= r.y && position.y <= r.y + r.height;
        }

        // The index in textInfo.linkInfo of the link under position, or -1.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            TMP_TextInfo info = text.textInfo;
            if (info.characterCount == 0 || !IsIntersectingRectTransform(text.rectTransform, position, camera))
            {
                return -1;
            }
            Rect r = ScreenRect(text.rectTransform);
            int c = (int)((position.x - r.x) / r.width * info.characterCount);
            if (c >= info.characterCount)
            {
                c = info.characterCount - 1;
            }
            for (int i = 0; i < info.linkInfo.Length; i++)
            {
                TMP_LinkInfo link = info.linkInfo[i];
                if (c >= link.linkTextfirstCharacterIndex && c < link.linkTextfirstCharacterIndex + link.linkTextLength)
                {
                    return i;
                }
            }
            return -1;
        }

        // The rect of the RectTransform placed at its position (screen pixels for an overlay canvas).
        private static Rect ScreenRect(RectTransform rectTransform)
        {
            Rect local = rectTransform.rect;
            Vector3 p = rectTransform.position;
            return new Rect(p.x + local.x, p.y + local.y, local.width, local.height);
        }
    }
}
