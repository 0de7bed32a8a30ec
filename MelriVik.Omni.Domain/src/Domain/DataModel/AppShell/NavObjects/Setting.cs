/*
 * Describes one configurable value by key, description, data type, default and whether it is
 * required; Value and DefaultValue are untyped objects, and nothing here checks them against Type.
 */
using System;

namespace Domain.DataModel.AppShell.NavObjects;

public enum DataType
{
    String = 0,
    Int = 1,
    Decimal = 2,
    Bool = 3,
}

public enum SettingType
{
    IPAddress = 0,
    MainPort = 1,
    SecondaryPort = 2,
    TimeoutValue = 3,
    UseEncryption = 4,
    MerchantID = 5,
    ReceiptLineWidth = 6,
    UserFieldOnReceipt = 7
}

public class Setting
{
    public object? Value;
    public SettingType Key;
    public string? Description;
    public DataType Type;
    public object? DefaultValue;
    public bool Required;
}
