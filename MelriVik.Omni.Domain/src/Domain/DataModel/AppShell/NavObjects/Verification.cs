/*
 * Defines the verification items used in payment requests and responses. Each Verification names
 * its kind and data type, carries display text and an untyped value, and can list accepted
 * choices. Two converters write VerificationType and DataType as their member names and read them
 * back by case-insensitive name parsing. EFTTransactionRequest and EFTTransactionResponse each
 * hold a list of these items.
 */
using Newtonsoft.Json;

namespace Domain.DataModel.AppShell.NavObjects;

public enum VerificationType
{
    Signature = 0,
    CardData = 1,
    TotalAmount = 2,
    CashbackAmount = 3,
    Amount1 = 4,
    Amount2 = 5,
    VoiceAuthentication = 6,
    PrintReceipt = 7,
    OutOfPaper = 8,
    EBT = 9,
    NumberOfInstallments = 10,
    SingleSelection = 11,
    Unknown = 12,
    AuthCode = 13
}

public class VerificationTypeConverter : JsonConverter
{
    /// <summary>
    /// All fourteen members have a case that writes their name; for example, NumberOfInstallments
    /// becomes "NumberOfInstallments".
    /// </summary>
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        switch((VerificationType)value)
        {
            case VerificationType.Signature:writer.WriteValue("Signature");break;
            case VerificationType.CardData:writer.WriteValue("CardData");break;
            case VerificationType.TotalAmount:writer.WriteValue("TotalAmount");break;
            case VerificationType.CashbackAmount:writer.WriteValue("CashbackAmount");break;
            case VerificationType.Amount1:writer.WriteValue("Amount1");break;
            case VerificationType.Amount2:writer.WriteValue("Amount2");break;
            case VerificationType.VoiceAuthentication:writer.WriteValue("VoiceAuthentication");break;
            case VerificationType.PrintReceipt:writer.WriteValue("PrintReceipt");break;
            case VerificationType.OutOfPaper:writer.WriteValue("OutOfPaper");break;
            case VerificationType.EBT:writer.WriteValue("EBT");break;
            case VerificationType.NumberOfInstallments:writer.WriteValue("NumberOfInstallments");break;
            case VerificationType.SingleSelection:writer.WriteValue("SingleSelection");break;
            case VerificationType.Unknown:writer.WriteValue("Unknown");break;
            case VerificationType.AuthCode:writer.WriteValue("AuthCode");break;
        }
    }

    /// <summary>
    /// Parses ignoring case, so "authcode" gives AuthCode, and the numeric string "13" also gives
    /// AuthCode; a non-string token fails at the cast, and an unknown name makes Enum.Parse throw.
    /// </summary>
    public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        var value = (string)reader.Value;
        return Enum.Parse(typeof(VerificationType),value, true);
    }

    public override bool CanConvert(Type objectType) => objectType == typeof(string);
}

public class DataTypeConverter : JsonConverter
{
    /// <summary>
    /// Covers all four DataType members, each written by its name.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        switch((DataType)value)
        {
            case DataType.String:writer.WriteValue("String");break;
            case DataType.Int:writer.WriteValue("Int");break;
            case DataType.Bool:writer.WriteValue("Bool");break;
            case DataType.Decimal:writer.WriteValue("Decimal");break;
        }
    }

    public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        var value = (string)reader.Value;
        return Enum.Parse(typeof(DataType),value, true);
    }

    public override bool CanConvert(Type objectType) => objectType == typeof(string);
}


public class Verification
{
    [JsonConverter(typeof(DataTypeConverter))]
    public DataType DataType { get; set; }
    public string? DisplayText { get; set; }

    /// <summary>
    /// DataType records whether this value is meant to be a string, int, decimal or bool; nothing
    /// here enforces that.
    /// </summary>
    public object? Value { get; set; }
    [JsonConverter(typeof(VerificationTypeConverter))]
    public VerificationType VerificationType { get; set; }

    /// <summary>
    /// Not initialized, so it is null until assigned.
    /// </summary>
    public List<AcceptedValue> AcceptedValues { get; set; }
}

/// <summary>
/// One choice offered by a Verification: an integer value and its display text.
/// </summary>
public class AcceptedValue
{
    public int Value { get; set; }
    public string DisplayText { get; set; }
}
