/*
 * Scene singleton exposing a reactive camera speed starting at 1; the last one to wake owns
 * Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using UniRx.Triggers;

public class CoverManager : MonoBehaviour
{
    public static CoverManager Instance;

     public FloatReactiveProperty camSpeed = new FloatReactiveProperty(1);
    void Awake()
    {
        Instance = this;
    }
}
