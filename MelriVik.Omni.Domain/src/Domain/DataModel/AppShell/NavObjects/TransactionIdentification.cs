/*
 * Bundles the ids and codes that identify one transaction, all as optional strings, so
 * TransactionDateTime is kept as text and is not parsed here.
 */
namespace Domain.DataModel.AppShell.NavObjects;

public class TransactionIdentification
{
    public string? TransactionId { get; set; }
    public string? EFTTransactionId { get; set; }
    public string? TransactionDateTime { get; set; }
    public string? AdditionalId { get; set; }
    public string? BatchNumber { get; set; }
    public string? MerchantOrderId { get; set; }
    public string? AuthCode { get; set; }

    /// <summary>
    /// Prints all seven fields as "name: value" pairs; a null field shows as an empty value.
    /// </summary>
    public override string ToString() =>
        $"{nameof(TransactionId)}: {TransactionId}, {nameof(EFTTransactionId)}: {EFTTransactionId}, {nameof(TransactionDateTime)}: {TransactionDateTime}, " +
        $"{nameof(AdditionalId)}: {AdditionalId}, {nameof(BatchNumber)}: {BatchNumber}, {nameof(MerchantOrderId)}: {MerchantOrderId}, {nameof(AuthCode)}: {AuthCode}";
}
