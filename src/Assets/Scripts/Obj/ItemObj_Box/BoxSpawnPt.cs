/*
 * Places boxOnMapCount pooled boxes on randomly chosen transforms from boxList each time PutOn is
 * called.
 */
using UnityEngine;

public class BoxSpawnPt : MonoBehaviour
{
    public int boxOnMapCount;
    public RandomBoxCfg randomBoxCfg;
    public Transform[] boxList;

    private void Start()
    {
        randomBoxCfg.Init();
    }

    public void PutOn(MapManager map)
    {
        // Shuffling and then taking the first entries gives distinct positions, so boxOnMapCount
        // must not exceed the length of boxList.
        Shuffle();
        for (int i = 0; i < boxOnMapCount; i++)
        {
            Transform pos = boxList[i];
            randomBoxCfg.PutOnMap(pos);
        }
    }

    private void Shuffle()
    {
        // Each index is swapped with a random index anywhere in the array.
        for (int i = 0; i < boxList.Length; i++)
        {
            Transform temp = boxList[i];
            int randomIndex = Random.Range(0, boxList.Length);
            boxList[i] = boxList[randomIndex];
            boxList[randomIndex] = temp;
        }
    }
}
