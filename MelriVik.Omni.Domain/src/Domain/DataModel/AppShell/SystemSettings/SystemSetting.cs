using System;

namespace Domain.DataModel.AppShell.SystemSettings;

public enum SystemSettingType
{
    /// <summary>
    /// Value stored as a string
    /// </summary>
    String = 0,

    /// <summary>
    /// Value stored as an int
    /// </summary>
    Integer = 1,

    /// <summary>
    /// Value stored as an long
    /// </summary>
    Long = 2,

    /// <summary>
    /// Value stored as a bool
    /// </summary>
    Bool = 3,

    /// <summary>
    /// Value stored as DateTime ticks
    /// </summary>
    DateTime = 4,
}

/// <summary>
/// Value is always kept as text; Type tells how to parse it, for example "42" as Integer.
/// </summary>
public class SystemSetting
{
    public string Key { get; set; }

    public SystemSettingType Type { get; set; }

    public string? Value { get; set; }
}
