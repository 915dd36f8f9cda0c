/*
 * Each time it is enabled, hides every child and shows only the one at index HandPosition, a
 * static value shared by every instance.
 */
using UnityEngine;

public class BoostShopTutorial : MonoBehaviour
{
    void OnEnable()
    {
        foreach(Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }

        transform.GetChild(HandPosition).gameObject.SetActive(true);
    }

    public static int HandPosition = 0;
}
