using UnityEngine;

/// <summary>
/// Level-wide state that the managers reach through the static instance; istimer tells whether the
/// level timer runs.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;
    public bool istimer;

    void Awake()
    {
        instance = this;
    }
}
