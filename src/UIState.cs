using UnityEngine;

// A screen of the state UI. The UIStateManager enters and leaves it; GoNextState asks the manager to
// move on to the state of that key, with the objects handed to its Enter; BackState returns to the state
// left before it.
public abstract class UIState : MonoBehaviour
{
    public abstract string Key();

    public abstract void Enter(UIState preState, bool isBack, params object[] objects);

    // Runs before the state is left, while its closing animation may still play.
    public virtual void PreExit(UIState nextState, bool isBack, params object[] objects)
    {
    }

    public abstract void Exit(UIState nextState, bool isBack, params object[] objects);

    public void GoNextState(string stateName, params object[] objects)
    {
        Singleton<UIStateManager>.Instance.GoNext(stateName, objects);
    }

    public void BackState(params object[] objects)
    {
        Singleton<UIStateManager>.Instance.Back(objects);
    }
}
