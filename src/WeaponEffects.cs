using UnityEngine;

/// <summary>
/// The player's weapon; its score is what GameManagerScript compares with the level's target.
/// </summary>
public class WeaponEffects : MonoBehaviour
{
    public static WeaponEffects instance;
    public int score;

    void Awake()
    {
        instance = this;
    }
}
