// Stand-in for TextMeshPro (TMPro): the two text components, with their text.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component { public string text = ""; }
    public class TMP_InputField : UnityEngine.Component { public string text = ""; }
}
