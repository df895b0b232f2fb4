/*
 * Every frame, in the editor too, this snaps the orthographic size to the nearest pixels-per-unit
 * value in a fixed list and hands that value to BasicCameraFollow.
 */
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class PixelDensityCamera : MonoBehaviour
{
    int[] ppusList = { 16, 20, 25, 32, 40, 50, 64, 80, 100};
    private float ProxmitPPU(float cameraSize)
    {
        float temp = 60;
        temp = Screen.height / (cameraSize * 2);
        // Ordering by descending distance and taking the last entry picks the closest value. For
        // example, height 1080 and size 8 give 67.5, which picks 64.
        temp = ppusList.OrderByDescending(x => Mathf.Abs(x - temp)).Last();
        return temp;
    }
    // Update is called once per frame
    void Update()
    {
        float ppu = ProxmitPPU(GetComponent<Camera>().orthographicSize);
        GetComponent<BasicCameraFollow>().ppu = ppu;
        // Continuing the example, 1080 / 64 / 2 gives a size of 8.4375.
        GetComponent<Camera>().orthographicSize = Screen.height / ppu / 2;
    }
}
