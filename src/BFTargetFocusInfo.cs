/*
 * Plain record of a focus reason, the focused fish and a wholeTeam flag.
 */
using UnityEngine;

public class BFTargetFocusInfo {
    public enum Type {
        None,
        PlayerTouch,
        PlayerAttack,
        AttackMe,
    }

    public Type type;
    public BFFish target;
    public bool wholeTeam;
}
