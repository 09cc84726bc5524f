// Stand-in for the game's ad service, which is not rebuilt: showing an ad only logs it.
using UnityEngine;

/// <summary>
/// Shows ads for the scripts through the static instance.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowUnityAd()
    {
        Debug.Log("Ad shown");
    }
}
