// Engine stand-in: TextMeshPro's font asset and the text's font (the font a text is shown in).
using UnityEngine;

namespace TMPro
{
    public partial class TMP_FontAsset : Object { }

    public partial class TMP_Text
    {
        public TMP_FontAsset font { get; set; }
    }
}
