/*
 * Once, at Start, this sets the virtual camera's lens size from targetSize, adjusted so pixels per
 * unit lands on a value from the fixed list.
 */
using UnityEngine;
using Cinemachine;
using System.Linq;

[ExecuteInEditMode]
public class PixelDensityVCamera : MonoBehaviour
{
    int[] ppusList = { 16, 20, 25, 32, 40, 50, 64, 80, 100};
    /// <summary>
    /// This is the wanted half height in world units; the applied size can differ. For example,
    /// height 1080 gives 67.5, which snaps to 64 and gives a size of 8.4375.
    /// </summary>
    public float targetSize = 8;
    // Start is called before the first frame update
    void Start()
    {
        ChangeOrthographicSize();
    }

    private float ProxmitPPU(float cameraSize)
    {
        float temp = 60;
        temp = Screen.height / (cameraSize * 2);
        temp = ppusList.OrderByDescending(x => Mathf.Abs(x - temp)).Last();
        return temp;
    }

    private void ChangeOrthographicSize()
    {
        float ppu = ProxmitPPU(targetSize);
        GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize = Screen.height / ppu / 2;
    }
}
