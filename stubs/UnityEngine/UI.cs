// Stands in for the Unity engine's UI module (UnityEngine.UI): the graphics the game tints.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic { }

    public class Image : Graphic { }
}
