/*
 * Carries signature data as a string together with its MIME type.
 */
namespace Domain.DataModel.AppShell.NavObjects;

public class Signature
{
    public string? SignatureData;
    public string? MimeType;
}
