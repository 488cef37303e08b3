// Stand-in for Unity's UI (UnityEngine.UI): only the members that the game's scripts use.
namespace UnityEngine.UI
{
    public class Image : Behaviour { }

    public class Text : Behaviour { }
}
