using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A Text whose &lt;a href=name&gt; links report their name through onHrefClick.
/// </summary>
public class LinkImageText : Text
{
    public UnityEvent<string> onHrefClick = new UnityEvent<string>();
}
