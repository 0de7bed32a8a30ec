namespace Domain.DataModel.BridgeGql.Objects;

/// <summary>
/// An ISO 4217 currency code, such as "EUR".
/// </summary>
public class CurrencyCode
{
    public string Code { get; set; }

    public override string ToString() => Code;
}
