/*
 * Loads scenes additively one at a time from a queue and hands each scene's single root object,
 * deactivated, to the request's callback. Start subscribes to SceneManager.sceneLoaded and
 * OnDestroy unsubscribes; Preload starts loading only when idle, and each handled load starts the
 * next queued scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenesFactory : MonoBehaviour {

    int currentLoadingID =0;
    bool loadingDone = true;

    List<LoadingQueueElement> loadingQueue = new List<LoadingQueueElement>();
    AsyncOperation currentLoader = null;

    AsyncOperation StartLoadingQueue () {
        return SceneManager.LoadSceneAsync(loadingQueue[0].id, LoadSceneMode.Additive);
    }

    void Start () {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy () {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Fires for every scene loaded by anyone; only the head of this queue is handled.
    /// </summary>
    void OnSceneLoaded (Scene s, LoadSceneMode mode) {
        // A queue ID may be a bare scene name or a path ending in /name.unity; an ID ending in
        // /Dock.unity matches a scene named Dock.
        if (loadingQueue.Count == 0 || !IsQueueHead(s)) {
            return;
        }
        currentLoader = null;
        GameObject[] rootGameObjects = s.GetRootGameObjects();
        // With any root count other than one, an error is logged and the head stays in the queue.
        if (rootGameObjects.Length == 1) {
            GameObject go = rootGameObjects[0];
            go.SetActive(false);
            Debug.Log("Asset " + loadingQueue[0].id + "was successfully loaded");

            if (loadingQueue[0].callback != null) {
                loadingQueue[0].callback(s.name, go);
            }

            loadingQueue.RemoveAt(0);
            if (loadingQueue.Count > 0) {
                currentLoader = StartLoadingQueue();
            }
        }
        else {
            Debug.LogError("Location scene need to have EXACTLY one root");
        }
        if (currentLoader == null && loadingQueue.Count == 0) {
            loadingDone = true;
            Debug.Log("Assets loading finished");
        }
    }

    public void Preload (string sceneID, Action<string, GameObject> callback) {
        bool queueChanged = false;
        // Nothing tracks scenes that have already loaded, so only an ID still waiting in the queue
        // is skipped.
        if (!LoadingQueueContainsResource(sceneID)) {
            loadingQueue.Add(new LoadingQueueElement(sceneID, callback));
            queueChanged = true;
        }
        if (queueChanged && loadingDone) {
            loadingDone = false;
            currentLoader = StartLoadingQueue();
        }
    }

    bool IsQueueHead (Scene s) {
        string id = loadingQueue[0].id;
        return s.name == id || id.EndsWith("/" + s.name + ".unity");
    }

    bool LoadingQueueContainsResource (string resource) {
        for (int i = 0; i < loadingQueue.Count; i++) {
            if (loadingQueue[i].id == resource) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts an async unload of the given scene; the queue is left as it is.
    /// </summary>
    public void UnloadScene (Scene s) {
        SceneManager.UnloadSceneAsync(s);
    }
}
