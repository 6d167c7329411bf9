// Stands in for UnityEngine.TextEditor and GUIContent: copying a text to the clipboard, kept here in memory.
namespace UnityEngine
{
    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class TextEditor
    {
        internal static string clipboard;

        public GUIContent content;
        bool selected;

        public void SelectAll()
        {
            selected = true;
        }

        public void Copy()
        {
            if (selected)
            {
                clipboard = content.text;
            }
        }
    }
}
