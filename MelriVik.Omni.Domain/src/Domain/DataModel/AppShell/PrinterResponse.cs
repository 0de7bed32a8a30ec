/*
 * Holds a printer call's success flag and result text under the JSON keys "success" and "res",
 * with a parameterless constructor and a two-value constructor.
 */
namespace Domain.DataModel.AppShell;

    public class PrinterResponse
    {
        [Newtonsoft.Json.JsonProperty("success")]
        public bool Success { get; set; }

        [Newtonsoft.Json.JsonProperty("res")]
        public string? Result { get; set; }
        // Parameterless constructor for Newtonsoft.Json
        public PrinterResponse() { }

        public PrinterResponse(bool success, string? result)
        {
            Success = success;
            Result = result;
        }
    }
