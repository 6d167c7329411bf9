// A state with a closing animation: the manager waits animTime seconds between PreExit and Exit.
public abstract class UICoroutineState : UIState
{
    public float animTime = 0.3f;
}
