/*
 * World pickup for an item config. Init stores the config and sprite, places the item above the
 * given point, plays a hop, and returns a stream of player contacts. The collider is off during
 * the hop, so contact is only possible once it lands. OnTriggerEnter2D grants the item to the
 * weapon manager or the player's items and deactivates the object. The pool hooks re-enable the
 * collider and clear the config.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using System;

public class ItemOnMap : PoolableBase
{
    public ItemCfg cfg;
    public SpriteRenderer spRenderer;
    protected virtual void Start()
    {
        // Objects placed in a scene with a config already set initialise themselves where they
        // stand.
        if (cfg != null )
        {
            spRenderer.sprite =cfg.icon;
            Init(cfg,transform.position);
        }
    }
    public virtual IObservable<Unit> Init(ItemCfg acfg , Vector3 position)
    {
       cfg = acfg;

       if (cfg != null )
       {
           spRenderer.sprite =cfg.icon;
       }
        // Raises the start point one unit above the given position.
        position.y += 1;

       transform.position = position;
       FlyOut();
       return this.OnTriggerEnter2DAsObservable()
                  .Where(col => col.CompareTag("Player"))
                  .Select(_ => Unit.Default);

    }
    public virtual void FlyOut()
    {
        GetComponent<Collider2D>().enabled = false;
        var seq = DOTween.Sequence();
        // Both target heights are read now, when the sequence is built: it rises to start + 1.5,
        // then drops to start - 1.75, so it lands 0.25 below where it began.
        seq.Append(transform.DOLocalMoveY(transform.position.y + 1.5f,0.2f).SetEase(Ease.InQuad));
        seq.Append(transform.DOScale( 1.2f * Vector3.one,0.1f));
        seq.Append(transform.DOScale( Vector3.one,0.1f));
        seq.Append(transform.DOLocalMoveY(transform.position.y - 1.75f,0.1f).SetEase(Ease.OutQuad));
        // Contact becomes possible only after the whole sequence finishes.
        seq.OnComplete(() => {
            GetComponent<Collider2D>().enabled = true;
        });
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            if (cfg.type == ItemType.Weapon)
            {
                // Weapon-type items are cast to WeaponCfg for the weapon manager; all other types
                // go to the player's items.
                WeaponCfg wepCfg = cfg as WeaponCfg;
                WeaponManager.Instance.AddWeapon(wepCfg);
            }else{
                PlayerItem.Instance.AddItem(cfg);
            }

            // Deactivation also ends ItemCfg.PutItem's game-state subscription, which stops on
            // disable.
            gameObject.SetActive(false);
        }
    }
    override public void OnBeforeRent()
    {
        // Re-enables the collider in case the item was returned mid-hop while it was off.
        GetComponent<Collider2D>().enabled = true;
    }
    override public void OnBeforeReturn()
    {
        cfg = null;
    }
}
