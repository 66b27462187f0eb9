// Stand-in for the I2 Localization package (I2.Loc.LocalizedString): a term gives its English text
// from the term table Resources/I2Languages.json; an unset or unknown term gives "".
// Not the package's code; written from the calls that the project makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace I2.Loc
{
    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        private static Dictionary<string, string> terms;

        public override string ToString()
        {
            if (terms == null) {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json");
                terms = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            }
            return mTerm != null && terms.TryGetValue(mTerm, out var text) ? text : string.Empty;
        }
    }
}
