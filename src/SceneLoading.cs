/*
 * Holds a loading scene for at least 0.8 seconds of real time, then loads GameHelper.SCENE_NEXT
 * asynchronously. On enable it records that the game has been entered. It hides the platform's
 * fake loading screen once more than two frames have passed and Platform.GetTimeLeft is below
 * zero.
 */
using UnityEngine;
using System.Collections;

public class SceneLoading : MonoBehaviour
{
    bool loaded;
    float timeStart;
    float timer;

    void Start()
    {
        loaded = false;
        timeStart = Time.realtimeSinceStartup;
    }

    void OnEnable()
    {
        // realtimeSinceStartup ignores Time.timeScale, and resetting it here means re-enabling the
        // object restarts the 0.8 s wait.
        timeStart = Time.realtimeSinceStartup;
        if (!PlayerData.Instance.GetFirstGameEntered())
        {
            PlayerData.Instance.SetFirstGameEntered(true);
        }
    }

    bool isFakeLoadingHide = false;
    int frameCount = 0;
    void Update()
    {
        frameCount += 1;
        if (!isFakeLoadingHide && frameCount > 2 && Platform.GetTimeLeft() < 0)
        {
            isFakeLoadingHide = true;
            Platform.HideFakeLoading();
        }

        timer = Time.realtimeSinceStartup - timeStart;
        if (timer > 0.8f && !loaded)
        {
            // The flag is set before the coroutine starts, so the scene load is started only once.
            loaded = true;
            StartCoroutine(Loading(GameHelper.SCENE_NEXT));
        }
    }

    IEnumerator Loading(int sceneId)
    {
        // Waits until the end of the current frame before starting the async load.
        yield return new WaitForEndOfFrame();
        Application.LoadLevelAsync(sceneId);
        yield return null;
    }
}
