/*
 * Holds the result of a barcode scan as an integer data type and a text label, which can be set
 * through the two-argument constructor or directly through the properties.
 */
namespace Domain.DataModel.AppShell;

public class BarcodeScanResponse
{
    public int ScanDataType { get; set; }
    public string ScanDataLabel { get; set; }

    // Constructor
    public BarcodeScanResponse(int scanDataType, string scanDataLabel)
    {
        ScanDataType = scanDataType;
        ScanDataLabel = scanDataLabel;
    }

    // Parameterless constructor for serialization/deserialization
    public BarcodeScanResponse() { }
}
