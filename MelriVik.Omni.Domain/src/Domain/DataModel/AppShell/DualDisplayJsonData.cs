/*
 * Maps the JSON keys "function" and "id" onto two optional string properties.
 */
using Newtonsoft.Json;

namespace Domain.DataModel.AppShell;

public class DualDisplayJsonData
{
    [JsonProperty("function")]
    public string? Function { get; set; }

    [JsonProperty("id")]
    public string? Id { get; set; }
}
