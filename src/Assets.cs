/*
 * Static helpers over Unity's Resources and SceneManager loading. GetAllTables returns one
 * TextAsset per eTable value, keyed by that value. LoadLevelAdditive starts an additive scene load
 * as a UniRx coroutine, which reports progress each frame and then calls onLoaded. Nothing is
 * cached between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

// Loads element assets and encrypted tables from Resources, and scenes additively.
public static class Assets
{
    public static Dictionary<eTable, TextAsset> GetAllTables()
    {
        var tables = new Dictionary<eTable, TextAsset>();
        foreach (eTable table in Enum.GetValues(typeof(eTable)))
        {
            // Each asset path is Tables/ plus the enum name, and a missing asset is stored as null
            // rather than skipped.
            tables.Add(table, Resources.Load<TextAsset>("Tables/" + table));
        }
        return tables;
    }

    public static T GetElement<T>(string name) where T : UnityEngine.Object
    {
        return Resources.Load<T>(name);
    }

    public static void LoadLevelAdditive(string sceneName, Action onLoaded, Action<float> onProgress)
    {
        Observable.FromCoroutine(() => loadLevelAdditive(sceneName, onLoaded, onProgress)).Subscribe();
    }

    static IEnumerator loadLevelAdditive(string sceneName, Action onLoaded, Action<float> onProgress)
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        while (!op.isDone)
        {
            if (onProgress != null) onProgress(op.progress);
            yield return null;
        }
        if (onLoaded != null) onLoaded();
    }
}
