/*
 * Carries a card's number, expiry date and issuer as optional strings.
 */
namespace Domain.DataModel.AppShell.NavObjects;

public class CardDetails
{
    public string? CardNumber { get; set; }
    public string? CardExpiryDate { get; set; }
    public string? CardIssuer { get; set; }
}
