/*
 * Defines the request for a payment transaction. BaseRequest carries the device and connection
 * fields. EFTTransactionRequest adds the amounts, the original transaction ids, card and tender
 * data, verification items and dialog texts. The ToString override flattens the transaction fields
 * into one line of text.
 */
using Newtonsoft.Json;

namespace Domain.DataModel.AppShell.NavObjects;

/// <summary>
/// Codes 0 to 3 (Unknown, Purchase, Refund, Void) match RequestType, so an integer cast between the
/// two enums keeps those four; code 4 is OfflinePurchase in RequestType but PreAuth here.
/// </summary>
public enum TransactionType
{
    Unknown = 0,
    Purchase = 1,
    Refund = 2,
    Void = 3,
    PreAuth = 4,
    FinalizePreAuth = 5,
    UpdatePreAuth = 6,
    CancelPreAuth = 7,
    Subscription = 8,
    Invoice = 9
}

public enum TenderType
{
    Unknown = 0,
    Credit = 1,
    Debit = 2,
    GiftCard = 3,
    Cash = 4,
    QR = 5,
    Voucher = 6,
    Installments = 7,
}

public class BaseRequest
    {
        public string? DeviceID { get; set; }
        public DeviceTypes DeviceType { get; set; }
        public object? Data { get; set; }
        public string? Command { get; set; }
        public bool Https { get; set; }
        public string? Host { get; set; }
        public string? ClientID { get; set; }
        public string? Message { get; set; }
    }

    public class EFTTransactionRequest : BaseRequest
    {
        public AmountBreakdown? AmountBreakdown { get; set; }
        public TransactionIdentification OriginalTransactionIds { get; set; }
        public CardDetails CardDetails { get; set; }
        public TransactionDetails TransactionDetails { get; set; }
        public TransactionType TransactionType { get; set; }
        public TenderType TenderType { get; set; }
        public bool ManualEntry { get; set; }
        public string? Token { get; set; }
        public string? TransactionId { get; set; }
        public bool AskGratuity { get; set; }
        public string? QRCode { get; set; }
        public string? CardExpiryDate { get; set; }
        public string? MaskedCardNumber { get; set; }
        public List<Verification>? Verification { get; set; }
        public string? DialogCancelText { get; set; }
        public string? DialogCancelAttemptText { get; set; }
        public string? DialogCancelNotAvailable { get; set; }
        public string? DialogCloseText { get; set; }
        public string? DialogHeaderText { get; set; }
        public string? HideCancelButton { get; set; }
        public bool ScrollingEvents { get; set; }

        /// <summary>
        /// Leaves out the base-class fields, Token, Verification, ScrollingEvents and the dialog
        /// and cancel-button fields. AmountBreakdown and OriginalTransactionIds expand through
        /// their own ToString. CardDetails has no override and prints its type name. A null member
        /// prints as an empty string.
        /// </summary>
        public override string ToString() =>
            $"{nameof(AmountBreakdown)}: {AmountBreakdown}, {nameof(OriginalTransactionIds)}: {OriginalTransactionIds}, " +
            $"{nameof(CardDetails)}: {CardDetails}, {nameof(TransactionDetails)}: {TransactionDetails}, {nameof(TransactionType)}: {TransactionType}, " +
            $"{nameof(TenderType)}: {TenderType}, {nameof(ManualEntry)}: {ManualEntry}, {nameof(TransactionId)}: {TransactionId}, " +
            $"{nameof(AskGratuity)}: {AskGratuity}, {nameof(QRCode)}: {QRCode}, {nameof(CardExpiryDate)}: {CardExpiryDate}, {nameof(MaskedCardNumber)}: {MaskedCardNumber}";
    }
