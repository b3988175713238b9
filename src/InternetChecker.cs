using System;
using UnityEngine;

/// <summary>Tells whether the device can reach the internet before an online action (store, ads, links).</summary>
public class InternetChecker : SingletonMonoBehaviour<InternetChecker>
{
    public void Check(Action<bool> result)
    {
        result(Application.internetReachability != NetworkReachability.NotReachable);
    }
}
