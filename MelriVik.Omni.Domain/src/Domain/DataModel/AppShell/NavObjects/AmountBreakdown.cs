/*
 * Groups the decimal amounts of one payment with their currency; the EFT request and response
 * types hold it, and EFTTransactionRequest prints it through this ToString.
 */
using Domain.DataModel.BridgeGql.Objects;

namespace Domain.DataModel.AppShell.NavObjects;

public class AmountBreakdown
{
    public decimal TotalAmount { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal CashbackAmount { get; set; }
    public decimal SurchargeAmount { get; set; }
    public decimal TipAmount { get; set; }

    public CurrencyCode CurrencyCode { get; set; }


    /// <summary>
    /// Interpolation uses the current culture, so 10.50m may print as "10,50"; a decimal keeps its
    /// scale, so 10.50m prints with two places and 10m with none.
    /// </summary>
    public override string ToString() =>
        $"{nameof(TotalAmount)}: {TotalAmount}, {nameof(TaxAmount)}: {TaxAmount}, " +
        $"{nameof(CashbackAmount)}: {CashbackAmount}, {nameof(SurchargeAmount)}: {SurchargeAmount}, {nameof(TipAmount)}: {TipAmount}, {nameof(CurrencyCode)}: {CurrencyCode}";
}
