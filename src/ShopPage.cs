using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One shop page: a tab per category of its definition, and a card per item of the current
/// category.
/// </summary>
public class ShopPage : MonoBehaviour
{
    public ShopPageDefinition Content;
    public ShopHeader Header;
    public Text Message;
    public Button BackButton;
    public Button TabPrefab;
    public Transform Tabs;
    public ShopItem CardPrefab;
    public ScrollRect Scroll;

    /// <summary>
    /// Fills {0} of the message.
    /// </summary>
    public int LocalizeParameter;

    /// <summary>
    /// True while a card's purchase runs.
    /// </summary>
    public bool TransactionInProgress;

    private int currentCategory;

    public UnityEvent OnBack
    {
        get { return BackButton.onClick; }
    }

    void Start()
    {
        for (int i = 0; i < Content.Categories.Length; i++)
        {
            int category = i;
            Button tab = Instantiate(TabPrefab);
            tab.transform.SetParent(Tabs, false);
            tab.GetComponentInChildren<Text>(true).text = Translate.Text("Shop/" + Content.Categories[i]);
            tab.onClick.AddListener(() => CurrentCategory = category);
        }
    }

    /// <summary>
    /// Setting the category rebuilds the cards.
    /// </summary>
    public int CurrentCategory
    {
        get { return currentCategory; }
        set
        {
            currentCategory = value;

            Transform cards = Scroll.transform;
            foreach (Transform card in cards)
            {
                Destroy(card.gameObject);
            }
            cards.DetachChildren();

            foreach (Item item in GameData.GetCategory(Content.Categories[value]))
            {
                ShopItem card = Instantiate(CardPrefab);
                card.transform.SetParent(cards, false);
                card.Populate(item);
                card.UpdateCard();
            }
        }
    }

    public void OnLocaliseMessage()
    {
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", LocalizeParameter.ToString());
    }
}
