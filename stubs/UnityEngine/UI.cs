// Stand-in for the Unity engine's UI and TextMesh Pro: state only, for the host to show.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public bool raycastTarget = true;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
