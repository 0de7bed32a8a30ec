/*
 * Models printed receipt text as int-keyed lines, each with a size and a weight, and a report
 * result that carries one such receipt.
 */
namespace Domain.DataModel.AppShell.NavObjects;

public enum TextSize
{
    SMALL = 0,
    MEDIUM = 1,
    LARGE = 2,
    BIG = 3
}

public enum TextWeight
{
    NORMAL = 0,
    BOLD = 1
}

public enum ReceiptType
{
    Merchant = 0,
    Customer = 1,
    XReport = 2,
    ZReport = 3
}


    public class Receipt
    {
        /// <summary>
        /// Initialized here, so a newly created Receipt has an empty line map rather than null.
        /// </summary>
        public Dictionary<int, ReceiptLine> Lines = new Dictionary<int, ReceiptLine>();
        public bool Mandatory { get; set; }
        public ReceiptType Type { get; set; }
    }

    public class ReceiptLine
    {
        public string? Line;
        public TextSize TextSize;
        public TextWeight TextWeight;
    }

public class ReportResponse
{
    public ResultCode ResultCode { get; set; }
    public string? Message { get; set; }
    public Receipt Receipt = new Receipt();
}
