/*
 * Menu-scene startup that records itself in a static field and spawns the managers prefab when no
 * MainManager exists yet.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

public class MenuManager : MonoBehaviour {

    private static MenuManager menuManager;

    public GameObject managersPrefab;

    protected void Awake() {
        menuManager = this;

        if (MainManager.Instance == null)
        {
            Instantiate(managersPrefab);
        }
    }

    protected void OnDestroy() {
        if (menuManager != null)
        {
            menuManager = null;
        }
    }
}
