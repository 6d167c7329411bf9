// Stands in for UnityEngine.Application: level loads (done by Engine at the end of the frame) and quitting.
namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate { get; set; }

        public static void LoadLevel(int index)
        {
            Engine.pendingLevel = index;
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            LoadLevel(index);
            return new AsyncOperation();
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }
}
