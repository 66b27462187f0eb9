// Stand-in for the SuperTilemapEditor package (STETilemap, its tint) and the SpriteTrail package
// (a component). Not the packages' code; written from the calls that the project makes.
namespace CreativeSpore.SuperTilemapEditor
{
    public class STETilemap : UnityEngine.MonoBehaviour
    {
        public UnityEngine.Color TintColor { get; set; } = UnityEngine.Color.white;
    }
}

namespace JulienFoucher
{
    public class SpriteTrail : UnityEngine.MonoBehaviour { }
}
