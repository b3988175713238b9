/*
 * Serializable record pairing a bundle id with its image, description and best-offer flag.
 */
using UnityEngine;

[System.Serializable]
public struct BundleInfo
{
    public string bundleID;
    public Sprite bundleImage;
    public string bundleDescription;
    public bool bundleBestOffer;
}
