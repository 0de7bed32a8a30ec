namespace Domain.DataModel.AppShell.NavObjects;

/// <summary>
/// Details of an EFT transaction request; no field of it is read yet.
/// </summary>
public class TransactionDetails
{
}
