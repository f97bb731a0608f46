// Stand-in for Unity's UI (UnityEngine.UI): the widgets as plain holders. A Text prints as its text.
namespace UnityEngine.UI {

    public class Text : MonoBehaviour {
        public string text;
        public Color color;

        public override string ToString() => text;
    }

    public class InputField : MonoBehaviour {
        public string text = "";
    }

    public class Image : MonoBehaviour {
        public Color color;
    }
}
