// A state that is left at once, without a closing animation.
public abstract class UINormalState : UIState
{
}
