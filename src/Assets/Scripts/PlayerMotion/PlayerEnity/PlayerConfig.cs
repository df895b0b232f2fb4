/*
 * Per-level player stats in one serializable record. The field defaults apply to each new
 * instance, including the fallback config returned for out-of-range levels.
 */
using UnityEngine;

[System.Serializable]
public class PlayerConfig {
    public int hp = 100;
    public int exp = 1;
    public int money = 10;
    public float damage = 5f;
    public float attackPerSecond = 10f;
	public float luckyRatio;
    public float moveSpeed = 5f;
    public float bigAttack = 2f;
    public float bigAttackPossibility = 0.1f;
    public float curePerSecond = 2f;
    public float hideRatio = 0.3f;
}
