// Stand-in for TextMeshPro's UI text: the text and whether it shows.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}
