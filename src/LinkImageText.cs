using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A Text whose &lt;a href=name&gt; links report their name through onHrefClick when a click lands on their words.
/// </summary>
public class LinkImageText : Text, IPointerClickHandler
{
    public UnityEvent<string> onHrefClick = new UnityEvent<string>();

    private static readonly Regex s_HrefRegex = new Regex(@"<a href=([^>\s]+)>(.*?)</a>", RegexOptions.Singleline);

    public void OnPointerClick(PointerEventData eventData)
    {
        Vector2 lp;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out lp);
        var chars = cachedTextGenerator.characters;
        // the tags are not drawn: a link's words start where its tag stands, less the tags before it
        int removed = 0;
        foreach (Match match in s_HrefRegex.Matches(text))
        {
            int start = match.Index - removed;
            for (int i = start; i < start + match.Groups[2].Length && i < chars.Count; i++)
            {
                var c = chars[i];
                if (lp.x >= c.cursorPos.x && lp.x <= c.cursorPos.x + c.charWidth && lp.y <= c.cursorPos.y && lp.y >= c.cursorPos.y - fontSize)
                {
                    onHrefClick.Invoke(match.Groups[1].Value);
                    return;
                }
            }
            removed += match.Length - match.Groups[2].Length;
        }
    }
}
