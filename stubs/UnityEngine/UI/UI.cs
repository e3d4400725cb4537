// Stand-in for the Unity engine's UI components: an Image and a Text hold their values and draw nothing.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public bool raycastTarget = true;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
