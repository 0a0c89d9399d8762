/*
 * Wraps one named scene's additive load and unload as UniRx observables. They start only when
 * subscribed and complete when the operation finishes. After a load Bind holds the T found on a
 * root object, and after an unload it is null.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

// 씬을 추가(Additive)로 올리고 내린다. Bind 는 씬 루트의 T (Scene_*)
public class SceneAsset<T> where T : MonoBehaviour
{
    readonly string sceneName;

    public T Bind { get; private set; }

    public SceneAsset(string sceneName)
    {
        this.sceneName = sceneName;
    }

    public IObservable<Unit> GetLoadObservable()
    {
        return Observable.FromCoroutine(load);
    }

    public IObservable<Unit> GetUnloadObservable()
    {
        return Observable.FromCoroutine(unload);
    }

    IEnumerator load()
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        while (!op.isDone) yield return null;

        foreach (GameObject root in SceneManager.GetSceneByName(sceneName).GetRootGameObjects())
        {
            // Assigned for each root in turn, so it stays null when no root carries a T.
            Bind = root.GetComponent<T>();
            if (Bind != null) break;
        }
    }

    IEnumerator unload()
    {
        AsyncOperation op = SceneManager.UnloadSceneAsync(sceneName);
        while (!op.isDone) yield return null;

        Bind = null;
    }
}
