/*
 * Stores two public strings, named for a role's hit and death sound effects, with no logic.
 */
using UnityEngine;

public class RoleSoundManager : MonoBehaviour {
    public string roleHitSFX;
    public string roleDieSFX;
}
