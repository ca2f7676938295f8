// Stand-in for the game engine's UI components (UnityEngine.UI).
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; }
    }

    public class Text : Behaviour
    {
        public string text { get; set; }
    }
}
