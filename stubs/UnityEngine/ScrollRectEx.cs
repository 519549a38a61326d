// Stand-in for the Unity UI Extensions library: its ScrollRect that passes drags on to a parent.
namespace UnityEngine.UI.Extensions
{
    public class ScrollRectEx : ScrollRect
    {
    }
}
