/*
 * Copies one column of the difficulty tables into static multipliers that other code can read
 * without a reference to this component. The index is read from PlayerPrefs in Awake and applied
 * again in Update whenever SelectedDifficulty changes, for example from the inspector.
 */
using UnityEngine;

/// <summary>
/// A staticly backed script that lets the code know what difficulty we're playing at when we play
/// </summary>
public class DifficultyManager : MonoBehaviour
{
    public static float EnemyHP = 1.0f;
    public static float EnemyATK = 1.0f;
    public static float EnemyDEF = 1.0f;
    public static float EnemyInsanityRate = 0.5f;
    public static float EnemyLeaderHatred = 1.5f;
    public static bool EnemyLandEffectConsideration = false;

    public int SelectedDifficulty;
    int LastDifficulty;

    float[] DifficultyHPEffect =    { 1.0f,     1.15f,  1.2f,   1.25f   };
    float[] DifficultyATKEffect =   { 1.0f,     1.0f,   1.2f,   1.25f   };
    float[] DifficultyDEFEffect =   { 1.0f,     1.0f,   1.0f,   1.25f   };
    /// <summary>
    /// Each table has one entry per difficulty; index 2, for instance, gives HP 1.2, ATK 1.2, DEF
    /// 1.0, insanity 0.1 and hatred 2.
    /// </summary>
    float[] DifficultyInsanityEffect = { 0.5f,  0.25f,  0.1f,   0.05f  };
    float[] DifficultyLeaderHatred = { 1.25f,   1.5f,   2f,     3f      };
    bool[] DifficultyLEConsideration = {false, false,   true,   true    };
    
    private void Awake()
    {
        // GetInt returns 0 when the key is absent, so a first launch uses the first column; the
        // index must stay within 0 to 3 or the table reads throw.
        SelectedDifficulty = PlayerPrefs.GetInt("LastDifficultyPicked");
        SetDifficultyNumbers();
    }

    private void Update()
    {
        if (LastDifficulty != SelectedDifficulty)
        {
            SetDifficultyNumbers();
        }
    }

    void SetDifficultyNumbers()
    {
        // Recording the index first stops Update from applying the same values again every frame.
        LastDifficulty = SelectedDifficulty;
        EnemyHP = DifficultyHPEffect[SelectedDifficulty];
        EnemyATK = DifficultyATKEffect[SelectedDifficulty];
        EnemyDEF = DifficultyDEFEffect[SelectedDifficulty];
        EnemyInsanityRate = DifficultyInsanityEffect[SelectedDifficulty];
        EnemyLeaderHatred = DifficultyLeaderHatred[SelectedDifficulty];
        EnemyLandEffectConsideration = DifficultyLEConsideration[SelectedDifficulty];
    }
}
