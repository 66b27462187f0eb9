// Stand-in for the TextTyper package (RedBlueGames.Tools.TextTyper.TextTyperTMPro): types text into
// the TextMeshProUGUI on its object, one character per delay. Not the package's code; written from
// the calls that the project makes.
using TMPro;
using UnityEngine;

namespace RedBlueGames.Tools.TextTyper
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TextTyperTMPro : MonoBehaviour
    {
        public const float DefaultPrintDelay = 0.05f;

        private string fullText = string.Empty;
        private int shown;
        private float delay, elapsed;

        public bool IsPrinting { get; private set; }

        public void TypeText(string text, float printDelay = -1f)
        {
            fullText = text ?? string.Empty;
            delay = printDelay < 0f ? DefaultPrintDelay : printDelay;
            shown = 0;
            elapsed = 0f;
            IsPrinting = fullText.Length > 0;
            Show(delay == 0f ? fullText.Length : 0);
        }

        public bool IsSkippable() => IsPrinting;

        public void Skip() => Show(fullText.Length);

        private void Update()
        {
            if (!IsPrinting) return;
            elapsed += Time.deltaTime;
            Show(System.Math.Min(fullText.Length, (int)(elapsed / delay)));
        }

        private void Show(int count)
        {
            shown = count;
            GetComponent<TextMeshProUGUI>().text = fullText.Substring(0, shown);
            if (shown >= fullText.Length) IsPrinting = false;
        }
    }
}
