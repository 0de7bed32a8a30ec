/*
 * Declares a class with no members, so its instances carry no data.
 */
namespace Domain.DataModel.AppShell;

public class DisplayStart
{
}
