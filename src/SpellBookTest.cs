/*
 * Once the GameAccount added at Start reports ready, opens the SpellBook without going to the
 * cabin afterwards.
 */
using UnityEngine;

public class SpellBookTest : MonoBehaviour
{
    void Start()
    {
        // The handler is attached before the component is added.
        GameAccount.OnReady += () =>
        {
            SpellBook.Show(false);
        };

        gameObject.AddComponent<GameAccount>();
    }
}
