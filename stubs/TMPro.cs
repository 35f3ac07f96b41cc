// A plain stand-in for TextMeshPro: a text component and nothing drawn.
namespace TMPro;

public class TextMeshProUGUI : UnityEngine.Component { public string text; }
