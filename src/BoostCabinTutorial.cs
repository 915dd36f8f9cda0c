/*
 * Each time it is enabled, hides every child, then shows the child at the index of the first
 * unlocked lucky charm.
 */
using UnityEngine;

public class BoostCabinTutorial : MonoBehaviour
{
    void OnEnable()
    {
        foreach(Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }

        // Child i is paired with charm i, so there must be a child for each index reached; if no
        // charm is unlocked, every child stays hidden.
        for(int i=0; i<GameData.LuckyCharms.Length; i++)
        {
            Item item = GameData.GetItem(GameData.LuckyCharms[i]);
            if(!item.Locked)
            {
                transform.GetChild(i).gameObject.SetActive(true);
                break;
            }
        }
    }
}
