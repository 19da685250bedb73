using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A Text whose words may hold links written as &lt;a href=URL&gt;words&lt;/a&gt;. The text shows the words of each link
/// (the tags are left out), CreateUnderline draws a line under them, and a click on them calls onHrefClick with the URL.
/// The words are laid out from the top left of the rect, line after line, wrapped at the rect's width.
/// </summary>
public class LinkImageText : Text, IPointerClickHandler
{
    [Serializable]
    public class HrefClickEvent : UnityEvent<string>
    {
    }

    private class HrefInfo
    {
        public int StartIndex;
        public int EndIndex;
        public string Name;
        public readonly List<Rect> Boxes = new List<Rect>();
    }

    /// <summary>
    /// Group 1 is the URL, up to the first '&gt;' or whitespace. Group 2 is the words, matched
    /// lazily up to the first &lt;/a&gt;, so nested links are not supported. Singleline lets the
    /// words span line breaks.
    /// </summary>
    private static readonly Regex s_HrefRegex = new Regex(@"<a href=([^>\n\s]+)>(.*?)(</a>)", RegexOptions.Singleline);

    /// <summary>
    /// Only these rich text tags are skipped in layout, so they take no width.
    /// </summary>
    private static readonly Regex s_RichTagRegex = new Regex(@"</?(b|i|size|color)(=[^>]*)?>");

    [SerializeField]
    private HrefClickEvent m_OnHrefClick = new HrefClickEvent();

    private readonly List<HrefInfo> m_HrefInfos = new List<HrefInfo>();

    private readonly List<GameObject> m_Underlines = new List<GameObject>();

    private string m_OutputText = string.Empty;

    public float m_UnderlineHeight = 2.0f;

    public HrefClickEvent onHrefClick
    {
        get
        {
            return m_OnHrefClick;
        }
    }

    /// <summary>
    /// Draws a line under the words of each link (and removes the lines of the text before).
    /// </summary>
    public void CreateUnderline()
    {
        // Old lines go first so repeated calls do not stack lines. LayoutHref then reparses the
        // current text.
        ClearUnderline();
        LayoutHref();

        for (int i = 0; i < m_HrefInfos.Count; i++)
        {
            HrefInfo info = m_HrefInfos[i];
            for (int j = 0; j < info.Boxes.Count; j++)
            {
                Rect box = info.Boxes[j];

                GameObject line = new GameObject("Underline");
                Image image = line.AddComponent<Image>();
                image.color = color;

                RectTransform trans = image.rectTransform;
                trans.SetParent(transform, false);
                // With a bottom-left pivot, placing the line at the box's minimum corner lays it
                // along the box's bottom edge.
                trans.pivot = new Vector2(0.0f, 0.0f);
                trans.sizeDelta = new Vector2(box.width, m_UnderlineHeight);
                trans.localPosition = new Vector3(box.xMin, box.yMin, 0.0f);

                m_Underlines.Add(line);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Vector2 localPoint;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out localPoint))
        {
            return;
        }

        // Boxes are rebuilt on each click so they follow the current text and rect size.
        LayoutHref();

        for (int i = 0; i < m_HrefInfos.Count; i++)
        {
            HrefInfo info = m_HrefInfos[i];
            for (int j = 0; j < info.Boxes.Count; j++)
            {
                if (info.Boxes[j].Contains(localPoint))
                {
                    m_OnHrefClick.Invoke(info.Name);
                    // The first box that holds the point wins, so only one link fires per click.
                    return;
                }
            }
        }
    }

    void OnDestroy()
    {
        ClearUnderline();
    }

    /// <summary>
    /// Finds the links in the text and builds the text that is shown: each link replaced by its words.
    /// </summary>
    private void ParseHref()
    {
        m_HrefInfos.Clear();

        StringBuilder builder = new StringBuilder();
        string source = text;
        int indexText = 0;

        foreach (Match match in s_HrefRegex.Matches(source))
        {
            builder.Append(source.Substring(indexText, match.Index - indexText));

            HrefInfo info = new HrefInfo();
            // These indices point into m_OutputText, not the source. "see <a href=x>go</a>"
            // becomes "see go", with StartIndex 4 and EndIndex 6.
            info.StartIndex = builder.Length;
            builder.Append(match.Groups[2].Value);
            info.EndIndex = builder.Length;
            // Quotes are trimmed so href="x", href='x' and href=x give the same name.
            info.Name = match.Groups[1].Value.Trim('"', '\'');
            m_HrefInfos.Add(info);

            indexText = match.Index + match.Length;
        }

        builder.Append(source.Substring(indexText));
        m_OutputText = builder.ToString();
    }

    /// <summary>
    /// Works out the boxes (in the rect's local space) that the words of each link cover, one box a line.
    /// </summary>
    private void LayoutHref()
    {
        ParseHref();

        Rect area = rectTransform.rect;
        // Line height and the widths below are estimates, not glyph metrics. With fontSize 20, an
        // ASCII character is 10 wide and any other is 20.
        float lineHeight = fontSize;
        float x = area.xMin;
        float top = area.yMax;

        Rect[] charRects = new Rect[m_OutputText.Length];
        bool[] visible = new bool[m_OutputText.Length];

        int index = 0;
        while (index < m_OutputText.Length)
        {
            Match tag = s_RichTagRegex.Match(m_OutputText, index);
            // A tag counts only if it starts exactly here. Its characters get no rect and stay not
            // visible.
            if (tag.Success && tag.Index == index)
            {
                index += tag.Length;
                continue;
            }

            char c = m_OutputText[index];
            if (c == '\n')
            {
                x = area.xMin;
                top -= lineHeight;
                index++;
                continue;
            }

            float width = c < 128 ? fontSize * 0.5f : fontSize;
            // Wrap only when the rect has a width and the line is not empty, so a character wider
            // than the rect still takes its own line.
            if (area.width > 0.0f && x + width > area.xMax && x > area.xMin)
            {
                x = area.xMin;
                top -= lineHeight;
            }

            charRects[index] = new Rect(x, top - lineHeight, width, lineHeight);
            visible[index] = true;
            x += width;
            index++;
        }

        for (int i = 0; i < m_HrefInfos.Count; i++)
        {
            HrefInfo info = m_HrefInfos[i];
            info.Boxes.Clear();

            bool inBox = false;
            Rect box = new Rect();
            for (int j = info.StartIndex; j < info.EndIndex && j < charRects.Length; j++)
            {
                if (!visible[j])
                {
                    continue;
                }

                Rect r = charRects[j];
                // An equal yMin means the same line, so the box grows. A new line closes the box
                // and starts another.
                if (inBox && r.yMin == box.yMin)
                {
                    box.width = r.xMax - box.xMin;
                }
                else
                {
                    if (inBox)
                    {
                        info.Boxes.Add(box);
                    }
                    box = r;
                    inBox = true;
                }
            }

            // Add the box still open after the last character.
            if (inBox)
            {
                info.Boxes.Add(box);
            }
        }
    }

    private void ClearUnderline()
    {
        for (int i = 0; i < m_Underlines.Count; i++)
        {
            if (m_Underlines[i] != null)
            {
                Destroy(m_Underlines[i]);
            }
        }
        m_Underlines.Clear();
    }
}
