/// <summary>
/// What a price is paid in: blood, tokens, money or an ad.
/// </summary>
public enum PriceType
{
    Blood,
    Tokens,
    Money,
    PaymentAd,
    SampleAd
}
