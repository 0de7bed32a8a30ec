/*
 * Declares an empty internal class with no members or behavior.
 */
namespace SytaNia.Desktop.Reunion.Utils
{
    class AppData
    {
    }
}
