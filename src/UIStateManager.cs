using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Runs the state UI of a scene: states holds its states, the first one entered at the start (after Init).
// A change plays the old state's PreExit, waits its animTime when it is a UICoroutineState, then runs its
// Exit and the new state's Enter, and tells OnStateChange and the top bar. GoNext remembers the state it
// leaves and Back returns to the last one remembered; going to the current state changes nothing.
public class UIStateManager : Singleton<UIStateManager>
{
    public UIState[] states;
    public GameObject[] dialogs;

    private Stack<UIState> backStates = new Stack<UIState>();

    public UIState currentState { get; private set; }

    void Start()
    {
        Init();
        GoNext(states[0].Key());
    }

    public virtual void Init()
    {
    }

    public virtual void Update()
    {
    }

    public void GoNext(string stateName, params object[] objects)
    {
        UIState next = System.Array.Find(states, s => s.Key() == stateName);
        if (next == currentState)
        {
            return;
        }
        if (currentState != null)
        {
            backStates.Push(currentState);
        }
        Change(next, false, objects);
    }

    public void Back(object[] objects)
    {
        Change(backStates.Pop(), true, objects);
    }

    private void Change(UIState next, bool isBack, object[] objects)
    {
        UIState pre = currentState;
        currentState = next;
        StartCoroutine(Change(pre, next, isBack, objects));
    }

    private IEnumerator Change(UIState pre, UIState next, bool isBack, object[] objects)
    {
        if (pre != null)
        {
            pre.PreExit(next, isBack, objects);
            if (pre is UICoroutineState)
            {
                yield return new WaitForSeconds(((UICoroutineState)pre).animTime);
            }
            pre.Exit(next, isBack, objects);
        }
        next.Enter(pre, isBack, objects);
        OnStateChange(pre, next);
        if (Singleton<UITopBar>.Instance != null)
        {
            Singleton<UITopBar>.Instance.ChangeState(next);
        }
    }

    public virtual void OnStateChange(UIState preState, UIState currentState)
    {
    }

    // A button click that the bus hands on to the scene (UIEventManager.HandleEvent).
    public virtual void DispatchEvent(string eventName, int id)
    {
    }

    // Opens the dialog object of that name.
    public void ShowDialog(string dialogName)
    {
        NGUITools.SetActive(System.Array.Find(dialogs, d => d.name == dialogName), true);
    }

    // A task goes to the scene's controller on this object (GameScene in a race) as the message of
    // its name, with the id.
    public virtual void RunFunction(string taskName, int taskId, params object[] extra)
    {
        gameObject.SendMessage(taskName, taskId);
    }
}
