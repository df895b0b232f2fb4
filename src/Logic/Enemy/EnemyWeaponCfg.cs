/*
 * Base asset for enemy weapons; subclasses prepare per weapon in Init and perform one attack in
 * Fire.
 */
using UnityEngine;
using UniRx;


public abstract class EnemyWeaponCfg : ScriptableObject
{
    public GameStatus gameStatus;
    public PositionValue playerPos;
    public float attackCoolTime = 2;
    public AudioClip attackSound;
    public abstract void Init(EnemyWeapon weapon);
    public abstract void Fire(EnemyWeapon weapon);
}
