// Part of the Unity stand-in, see UnityEngine.cs.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

public class Image : Component
{
    public Sprite sprite;
}

public class Button : Component
{
}
