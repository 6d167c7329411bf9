using System.Collections;
using UnityEngine;

// Runs the state UI of a scene: states holds its states, the first one entered at the start.
// A change plays the old state's PreExit, waits its animTime when it is a UICoroutineState, then
// runs its Exit and the new state's Enter.
public class UIStateManager : Singleton<UIStateManager>
{
    public UIState[] states;

    public UIState currentState { get; private set; }

    void Start()
    {
        GoNext(states[0].Key());
    }

    public void GoNext(string stateName, params object[] objects)
    {
        UIState next = System.Array.Find(states, s => s.Key() == stateName);
        UIState pre = currentState;
        currentState = next;
        if (pre == null)
        {
            next.Enter(null, false, objects);
            return;
        }
        StartCoroutine(Change(pre, next, objects));
    }

    private IEnumerator Change(UIState pre, UIState next, object[] objects)
    {
        pre.PreExit(next, false, objects);
        if (pre is UICoroutineState)
        {
            yield return new WaitForSeconds(((UICoroutineState)pre).animTime);
        }
        pre.Exit(next, false, objects);
        next.Enter(pre, false, objects);
    }

    // A task goes to the scene's controller on this object (GameScene in a race) as the message of
    // its name, with the id.
    public virtual void RunFunction(string taskName, int taskId, params object[] extra)
    {
        gameObject.SendMessage(taskName, taskId);
    }
}
