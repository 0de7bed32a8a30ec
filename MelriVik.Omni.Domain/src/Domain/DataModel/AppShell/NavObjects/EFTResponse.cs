/*
 * Defines the result of one payment, with receipt text held as numbered lines, plus two status
 * enums that EFTTransactionResponse reuses.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Domain.DataModel.AppShell.NavObjects;

    public enum SessionResponse
    {
        Success = 0,
        StartingSessionUnsuccessful = 1,
        FinishSessionUnsuccessful = 2,
        SessionAlreadyStarted = 3,
        NoSessionStarted = 4
    }

    /// <summary>
    /// Error is 0, so a LineItemResult left unset reads as Error, while an unset SessionResponse
    /// reads as Success.
    /// </summary>
    public enum LineItemResult
    {
        Error = 0,
        Success = 1
    }

    public class EFTResponse
    {
        public int Result { get; set; }
        public string? Message { get; set; }
        public AmountBreakdown? AmountBreakdown { get; set; }
        public string? AuthorizationCode { get; set; }
        public string? ResultCode { get; set; }
        public AuthorizationStatus AuthorizationStatus { get; set; }
        public TenderType TenderType { get; set; }
        public string? CardNumber { get; set; }
        public string? CardType { get; set; }
        public string? CardTypeName { get; set; }
        public string? MerchantId { get; set; }
        public string? BatchNo { get; set; }
        public string? TransactionId { get; set; }
        public DateTime TransactionTime { get; set; }
        public string? ClientId { get; set; }
        /// <summary>
        /// Receipts here are plain int-to-string maps, unlike the Receipt type used by
        /// EFTTransactionResponse, which adds a size and weight per line and a type per receipt.
        /// </summary>
        public Dictionary<int, string>? MerchantReceipt { get; set; }
        public Dictionary<int, string>? CustomerReceipt { get; set; }
    }
