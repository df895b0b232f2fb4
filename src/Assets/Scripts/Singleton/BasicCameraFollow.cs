/*
 * Pixel-snapped camera follow. At start it picks the supported pixels-per-unit value nearest to
 * screen height over the requested view height, then sizes the orthographic camera from it. Each
 * physics step it smooth-damps toward the target on x and y and rounds to whole pixels.
 */
using System.Linq;
using UnityEngine;

public class BasicCameraFollow : MonoBehaviour {
    public GameObject followTarget;
    public float moveSpeed;

    public float InitCameraSize = 8f;
    public float ppu = 32;

    private Vector3 targetPos = Vector3.zero;
    private Vector3 vel;

    private Vector3 tempPos = Vector3.zero;
    private Vector3 intPos = Vector3Int.zero;
    private int[] ppusList = new int[]{ 16, 20, 25, 32, 40, 50, 64, 80, 100 };

    private void Start() {
        ppu = ProxmitPPU(InitCameraSize);
        // With 1080 pixels and ppu 64 this gives a size of 8.4375.
        GetComponent<Camera>().orthographicSize = Screen.height / ppu / 2;
        targetPos.z = transform.position.z;
        intPos.z = Mathf.RoundToInt(targetPos.z * ppu);
    }

    private float ProxmitPPU(float cameraSize)
    {
        float temp = 8;
        temp = Screen.height / (cameraSize * 2);
        // Sorting by descending distance and taking the last gives the nearest entry; 1080 pixels
        // and size 8 give 67.5, which picks 64.
        temp = ppusList.OrderByDescending(x=>Mathf.Abs(x - temp)).Last();
        return temp;
    }

    private void FixedUpdate() {

        targetPos.x = followTarget.transform.position.x;
        targetPos.y = followTarget.transform.position.y;

        tempPos = Vector3.SmoothDamp(transform.position, targetPos, ref vel, 0.45f);

        intPos.x = Mathf.RoundToInt(tempPos.x * ppu);
        intPos.y = Mathf.RoundToInt(tempPos.y * ppu);
        transform.position = intPos / ppu;
    }
}
