/*
 * Loads prefabs from Resources, keeps one inactive instance of each under this object and hands
 * them out by ID. Preload queues IDs and Update polls one async request at a time, instantiating
 * the result, firing the request's callback and starting the next; PreloadAll and PreloadImmediate
 * load synchronously into the same two lists. GetAsset returns the stored instance, and
 * DestroyAsset or DestroyAll remove it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A queued request: the resource or scene ID plus an optional callback fired when it finishes.
/// </summary>
public class LoadingQueueElement {
    public string id;
    public Action<string, GameObject> callback;

    public LoadingQueueElement (string id, Action<string, GameObject> callback) {
        this.id = id;
        this.callback = callback;
    }

    public LoadingQueueElement (string id) {
        this.id = id;
        callback = null;
    }
}

public class ResourcesFactory : MonoBehaviour {
    public string folder = string.Empty;
    public string[] assetsList;

    int currentLoadingID = 0;
    bool loadingDone = true;

    /// <summary>
    /// loadedAssets and loadedAssetIds are parallel: the instance at index i belongs to the ID at
    /// index i, and every add or remove touches both.
    /// </summary>
    List<GameObject> loadedAssets = new List<GameObject>();
    List<string> loadedAssetIds = new List<string>();

    List<LoadingQueueElement> loadingQueue = new List<LoadingQueueElement>();
    ResourceRequest currentLoader;

    /// <summary>
    /// Always loads the queue head, so the queue must not be empty; an empty folder means IDs are
    /// paths from the Resources root, otherwise folder/ID is used.
    /// </summary>
    ResourceRequest StartLoadingQueue () {
        if (folder == string.Empty) {
            return Resources.LoadAsync(loadingQueue[0].id);
        }
        return Resources.LoadAsync(folder + "/" + loadingQueue[0].id);
    }

    void Update () {
        // Only the head is in flight; its finished asset is copied under this transform and left
        // inactive until fetched through GetAsset.
        if (!loadingDone) {
            if (currentLoader != null && currentLoader.isDone && loadingQueue.Count > 0) {
                GameObject go = (GameObject)GameObject.Instantiate(currentLoader.asset, transform);
                go.SetActive(false);
                loadedAssets.Add(go);
                Debug.Log("Asset " + loadingQueue[0].id + "was successfully loaded");
                loadedAssetIds.Add(loadingQueue[0].id);

                // Callbacks receive the ID and a null GameObject, so the instance has to be
                // fetched with GetAsset.
                if (loadingQueue[0].callback != null) {
                    loadingQueue[0].callback(loadingQueue[0].id, null);
                }

                loadingQueue.RemoveAt(0);
                if (loadingQueue.Count > 0) {
                    currentLoader = StartLoadingQueue();
                }
                else {
                    currentLoader = null;
                    loadingDone = true;
                    Debug.Log("Assets loading finished");
                }
            }
        }
    }

    public void PreloadAll () {
        foreach (string s in assetsList) {
            if (!loadedAssetIds.Contains(s)) {
                GameObject go = (GameObject)GameObject.Instantiate(folder == string.Empty ? (Resources.Load(s) as GameObject) : (Resources.Load(folder + "/" + s) as GameObject), transform);
                go.SetActive(false);
                go.name = s;
                loadedAssets.Add(go);
                Debug.Log("Asset " + s + "was successfully loaded");
                loadedAssetIds.Add(s);
            }
        }
    }

    /// <summary>
    /// Returns the new instance, or null when the ID is already loaded; GetAsset calls it only for
    /// missing IDs.
    /// </summary>
    public GameObject PreloadImmediate (string resourceID) {
        GameObject go = null;
        if (!loadedAssetIds.Contains(resourceID)) {
            go = (GameObject)GameObject.Instantiate(folder == string.Empty ? (Resources.Load(resourceID) as GameObject) : (Resources.Load(folder + "/" + resourceID) as GameObject), transform);
            go.SetActive(false);
            go.name = resourceID;
            loadedAssets.Add(go);
            Debug.Log("Asset " + resourceID + "was successfully loaded");
            loadedAssetIds.Add(resourceID);
        }
        return go;
    }

    public void Preload (string resourceID) {
        bool queueChanged = false;
        if (!loadedAssetIds.Contains(resourceID) && !LoadingQueueContainsResource(resourceID)) {
            loadingQueue.Add(new LoadingQueueElement(resourceID));
            queueChanged = true;
        }
        // Loading starts only when idle; otherwise Update picks the new entry up after the current
        // head finishes.
        if (queueChanged && loadingDone) {
            loadingDone = false;
            currentLoader = StartLoadingQueue();
        }
    }

    /// <summary>
    /// If the ID is already loaded or queued, nothing is added and this callback is never called;
    /// only the first queued request's callback fires.
    /// </summary>
    public void Preload (string resourceID, Action<string, GameObject> callback) {
        bool queueChanged = false;
        LoadingQueueElement e = new LoadingQueueElement(resourceID, callback);
        if (!loadedAssetIds.Contains(resourceID) && !LoadingQueueContainsResource(resourceID)) {
            loadingQueue.Add(e);
            queueChanged = true;
        }
        if (queueChanged && loadingDone) {
            loadingDone = false;
            currentLoader = StartLoadingQueue();
        }
    }

    public GameObject GetAsset (string id, bool preload = false) {
        if (loadedAssetIds.Contains(id)) {
            return loadedAssets[loadedAssetIds.IndexOf(id)];
        }
        if (preload) {
            return PreloadImmediate(id);
        }
        return null;
    }

    bool LoadingQueueContainsResource (string resource) {
        for (int i = 0; i < loadingQueue.Count; i++) {
            if (loadingQueue[i].id == resource) {
                return true;
            }
        }
        return false;
    }

    public void DestroyAsset (string resourceID) {
        if (loadedAssetIds.Contains(resourceID)) {
            DestroyImmediate(loadedAssets[loadedAssetIds.IndexOf(resourceID)]);
            loadedAssets.Remove(loadedAssets[loadedAssetIds.IndexOf(resourceID)]);
            loadedAssetIds.RemoveAt(loadedAssetIds.IndexOf(resourceID));
            Debug.Log("Asset " + resourceID + "was destroyed");
        }
    }

    public void DestroyAll () {
        // Walks backward because each DestroyAsset call removes an entry from both lists.
        for (int i = loadedAssetIds.Count - 1; i >= 0; i--) {
            DestroyAsset(loadedAssetIds[i]);
        }
    }
}
