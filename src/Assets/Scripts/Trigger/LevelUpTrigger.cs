/*
 * Shows a level-up label and animation each time the shared player level changes after start.
 */
using System.Linq;
using UnityEngine;
using TMPro;
using UniRx;

public class LevelUpTrigger : MonoBehaviour {

    public IntValue playerLevel;
    public Animator anim;
    public TextMeshPro levelText;

    private void Start() {
        playerLevel.prop
            .Skip(1) // skip init
            .Subscribe(l=>OnLevelUp(l));
    }

    private void OnLevelUp(int level) {
        // Shows the new level number, e.g. "Level Up 3".
        levelText.text = string.Format("Level Up {0}", level);
        anim.gameObject.SetActive(true);
        anim.SetTrigger("play");
    }
}
