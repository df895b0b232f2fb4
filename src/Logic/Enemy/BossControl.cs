/*
 * Boss controller that wraps the base enemy flow in intro and outro shows. Init pools explosion
 * effects, mirrors hp into shared boss HP values, pauses the game and publishes the start show,
 * and only after 6.6 s shows the anim object, resumes play and runs the base Init. On death a big
 * explosion plays; 1 s later the game pauses for the end show, and after a further 7.45 s the base
 * death logic runs and, when a MainManager exists, the scene switches to End.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;

public class BossControl : EnemyController
{
    public AnimEffect deadboomSmall;
    public ObjectPooler<AnimEffect> deadboomSmallPool;
    public AnimEffect deadboomBig;
    public ObjectPooler<AnimEffect> deadboomBigPool;
    public FloatValue bossHP;
    public FloatValue bossMaxHP;
    public StartShowCfgValue showStream;
    public StartShowCfg bossStartShow;
    public StartShowCfg bossEndShow;
    public GameStatus gameStatus;
    public PositionValue bossPosition;
    public override void Init(Vector3 pos, MapManager map)
    {
        if (deadboomSmallPool == null)
        {
            deadboomSmallPool = new ObjectPooler<AnimEffect>(deadboomSmall);
            deadboomSmallPool.PreloadAsync(5, 1).Subscribe();
        }
        if (deadboomBigPool == null)
        {
            deadboomBigPool = new ObjectPooler<AnimEffect>(deadboomBig);
            deadboomBigPool.PreloadAsync(5, 1).Subscribe();
        }
        transform.position = pos;
        // Each hp change is copied into the shared bossHP value; the subscription lives as long as
        // this object.
        hp.Subscribe(h => {
            bossHP.prop.Value = h;
        }).AddTo(this);
        bossMaxHP.prop.Value = cfg.hp;
        bossPosition.Init(gameObject);
        anim.gameObject.SetActive(false);
        gameStatus.gameState.Value = GameState.Pause;
        showStream.prop.Value = bossStartShow;
        // base.Init is deferred until the intro show ends; the game state stays Pause until then.
        Observable.Timer(TimeSpan.FromSeconds(6.6f))
        .Subscribe(_ => {
            anim.gameObject.SetActive(true);
            gameStatus.gameState.Value = GameState.InLevel;
            base.Init(pos, map);

        });
    }
    protected override void OnDead()
    {
        var boom = deadboomBigPool.Rent();
        boom.Init(deadboomBigPool);
        boom.transform.position = transform.position;
        Observable.Timer(TimeSpan.FromSeconds(1))
        .Subscribe(_ => {
            EndDelay();
        });
    }

    void EndDelay()
    {
        Observable.Timer(TimeSpan.FromSeconds(7.45f))
        .Subscribe(_ => {
            ToEnd();
        });
        anim.gameObject.SetActive(false);
        gameStatus.gameState.Value = GameState.Pause;
        showStream.prop.Value = bossEndShow;
        Observable.Timer(TimeSpan.FromSeconds(7.45f))
        .Subscribe(_ => {
            anim.gameObject.SetActive(true);
            gameStatus.gameState.Value = GameState.InLevel;
            base.OnDead();
        });
    }

    void ToEnd()
    {
        if(MainManager.Instance!=null)
        {
            MainManager.Instance.SwitchSceneAsync("End",null,PlayerMoveType.onMobile);
        }
    }
    public void ShowBoom(Vector3 pos)
    {
        var boom=deadboomSmallPool.Rent();
        boom.Init(deadboomSmallPool);
        boom.transform.position=pos;
    }

    public IEnumerator PlayBooms(Transform target,float yDelta,float halfwidth,float height, float time)
    {
        // Five booms per 0.1 s wait, so the count is time × 50: time 2 gives 100 booms over 20
        // waits, about 2 s.
        int count=Mathf.RoundToInt(time*5/0.1f);
        for(int i=0;i<count;i++)
        {
            // X is a world position within ±halfwidth; y spreads over height around the target's
            // y, shifted down by yDelta.
            ShowBoom(new Vector3(UnityEngine.Random.Range(-halfwidth,halfwidth),
            UnityEngine.Random.Range(target.position.y-height/2-yDelta,target.position.y+height/2-yDelta),
            0));
            if(i%5==4)
            {
            yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
