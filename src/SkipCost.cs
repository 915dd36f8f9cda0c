/*
 * Shows an optional skip price. Populate hides the object when no price is given; otherwise it
 * sets the text, picks the currency icon by price type and stores the quantity.
 * OnLocalisePriceText is a localization callback that puts that stored quantity into the
 * translated text's {0} placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipCost : MonoBehaviour
{
    public Text Text;

    public Image CurrencyImage;
    private string localisedPriceQuantity;

    public void Populate(Price? value)
    {
        gameObject.SetActive(value.HasValue);

        if (value.HasValue)
        {
            Price price = value.Value;
            // Kept so the localization callback, which runs later, can substitute it.
            localisedPriceQuantity = price.Quantity;
            Text.text = price.DisplayText();

            switch (price.Type)
            {
                case PriceType.Blood:
                    CurrencyImage.sprite = SpellBook.bloodSprite;
                    CurrencyImage.gameObject.SetActive(true);
                    break;

                case PriceType.Tokens:
                    CurrencyImage.sprite = SpellBook.tokenSprite;
                    CurrencyImage.gameObject.SetActive(true);
                    break;

                case PriceType.Money:
                    // Money prices show no icon; the text alone carries the amount.
                    CurrencyImage.gameObject.SetActive(false);
                    break;

                case PriceType.PaymentAd:
                case PriceType.SampleAd:
                    CurrencyImage.sprite = SpellBook.adSprite;
                    CurrencyImage.gameObject.SetActive(true);
                    break;
            }

            // The display text doubles as the localization term, so its translation is looked up
            // and then passed through OnLocalisePriceText.
            Text.GetComponent<I2.Loc.Localize>().Term = price.DisplayText();
        }
    }

    public void OnLocalisePriceText()
    {

        if (I2.Loc.Localize.MainTranslation.Contains("{0}"))
        {
            // An empty quantity blanks the whole text rather than leaving a bare {0}. For example,
            // x{0} with quantity 50 becomes x50.
            if (string.IsNullOrEmpty(localisedPriceQuantity))
            {
                I2.Loc.Localize.MainTranslation = string.Empty;
            }
            else
            {
                I2.Loc.Localize.MainTranslation = I2.Loc.Localize.MainTranslation.Replace("{0}", localisedPriceQuantity);
            }
        }
    }
}
