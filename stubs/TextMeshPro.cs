// Stand-in for the TextMesh Pro package (TMPro.TextMeshProUGUI): holds its text.
// Not the package's code; written from the calls that the project makes.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = string.Empty;
    }
}
