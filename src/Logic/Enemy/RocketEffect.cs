/*
 * Pooled player rocket that flies, can home on an enemy, damages enemies it hits and then returns
 * itself to its pool. Init must hand it its own pool and the explosion pool before Fly. Fly
 * launches it, listens for Enemy-layer collisions, and starts homing if a forward circle cast
 * finds a target. The first hit spawns an explosion and hides the rocket for 0.2 s before
 * returning it; every hit deals damage.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class RocketEffect:MonoBehaviour
{
    public ContactFilter2D filter2D;
    public float searchRadius=5;
    public float searchLength=5;
    public float baseDamage=5;
    public float initSpeed=10;
    public float attrackForce=5;
    public GameObject SpObj;
    RaycastHit2D[] hit2Ds=new RaycastHit2D[1];
    private Rigidbody2D rb;
    AudioSource audioSource;
    public AudioClip wallHitSound;
    public AudioClip enemyHitSound;
    public AudioClip missileFireSound;
    Vector3 hidePos=new Vector3(1000,1,0);

    private ObjectPooler<RocketEffect> _pool;
    private ObjectPooler<AnimEffect> _bombPool;
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();
    }

    public void Init(ObjectPooler<RocketEffect> pool,ObjectPooler<AnimEffect> bombPool)
    {
        _pool = pool;
        _bombPool=bombPool;
        SpObj.SetActive(true);
    }

    void AfterHit()
    {
        // The rocket is moved away and its sprite hidden rather than returned at once, so it is
        // out of play during the 0.2 s delay.
        transform.position=hidePos;
        SpObj.SetActive(false);
        Observable.Timer(TimeSpan.FromSeconds(0.2f))
        .TakeUntilDisable(this)
        .Subscribe(_ => {
            OnEnd();
        });
    }

    void OnEnd()
    {
        if(_pool!=null)
        {
            _pool.Return(this);
            // Clearing the pool reference keeps a second OnEnd from returning the rocket twice.
            _pool=null;
        }
    }
    public void Fly(Transform firePt)
    {
        if(audioSource!=null)
        {
            audioSource.PlayOneShot(missileFireSound);
        }
        transform.position=firePt.position;
        transform.rotation=firePt.rotation;
        rb.velocity=firePt.right*initSpeed;
        var hitEnemy=rb.OnCollisionEnter2DAsObservable().TakeUntilDisable(this)
        .Where(col=>col.gameObject.layer==LayerMask.NameToLayer("Enemy"));
        // If the rocket is disabled before any enemy hit, the sequence completes empty, First
        // raises InvalidOperationException, and the handler still returns the rocket.
        hitEnemy.First()
        .Subscribe(col=>{
            PlayBomb(col);
        },ex=>{
            HandleEmptySequence(ex);
        });
        hitEnemy.Subscribe(col=>{
            OnHitEnemy(col);
        });
        var num = Physics2D.CircleCast(firePt.position, searchRadius, firePt.right, filter2D, hit2Ds, searchLength);
        if(num>0)
        {
            EnemyController enemy = hit2Ds[0].rigidbody.GetComponent<EnemyController>();
            // Steering stops when the rocket or target is disabled, or on the rocket's first enemy
            // hit.
            Observable.EveryFixedUpdate().TakeUntilDisable(this)
            .TakeUntilDisable(enemy)
            .TakeUntil(hitEnemy)
            .Subscribe(_ => {
                AttrackByEnemy(enemy);
            });
        }
    }

    void PlayBomb(Collision2D col)
    {
        var pt=col.contacts[0].point;
        var bomb=_bombPool.Rent();
        bomb.Init(_bombPool);
        bomb.transform.position=pt;
        AfterHit();
    }

    void HandleEmptySequence(Exception ex)
    {
        if(ex is InvalidOperationException)
        {
            OnEnd();
        }
    }

    void OnHitEnemy(Collision2D col)
    {
         if(audioSource!=null)
        {
            audioSource.PlayOneShot(enemyHitSound);
        }
        EnemyController enemy=col.gameObject.GetComponent<EnemyController>();
        
        float damage=PlayerItem.Instance.RocketEffect(enemy);
        enemy.OnAttacked(damage);
    }

    void AttrackByEnemy(EnemyController enemy)
    {
        var dir=enemy.transform.position-transform.position;
        rb.AddForce(dir.normalized*attrackForce,ForceMode2D.Force);
    }
}
