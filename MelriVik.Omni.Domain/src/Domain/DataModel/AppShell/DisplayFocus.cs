/*
 * Wraps one optional id, copied from the constructor into a settable property.
 */
namespace Domain.DataModel.AppShell;

public class DisplayFocus(string? id)
{
    public string? Id { get; set; } = id;
}
