/*
 * Shows the blood and token balances and opens the matching currency window when a balance button
 * is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's balances, with buttons that open the currency window.
/// </summary>
public class ShopHeader : MonoBehaviour
{
    public Text Blood;
    public Text Tokens;
    public Button BloodButton;
    public Button TokensButton;

    void Awake()
    {
        BloodButton.onClick.AddListener(onBloodClicked);
        TokensButton.onClick.AddListener(onTokensClicked);
    }

    void Update()
    {
        // Rewritten every frame, so the texts follow any change in GameData without needing an
        // event.
        Blood.text = GameData.Blood.ToString();
        Tokens.text = GameData.Tokens.ToString();
    }

    public void EnableCurrencyButtons(bool enable)
    {
        // Hides the buttons' objects rather than just disabling them.
        BloodButton.gameObject.SetActive(enable);
        TokensButton.gameObject.SetActive(enable);
    }

    private void onBloodClicked()
    {
        CurrencyWindow.ShowBlood();
    }

    private void onTokensClicked()
    {
        CurrencyWindow.ShowTokens();
    }
}
