// Route of the back-end stand-in for the medical network search: the seed's hospitals, clinics, pharmacies and
// laboratories of a region, type, area and network.
namespace Backend;

partial class Server
{
    void MapMedical(WebApplication app)
    {
        // Each filter left empty matches every place; a network matches the places that belong to it.
        app.MapGet("/Api/General/SearchMedicalNetwork", (string region, string type, string area, string network) =>
            Seed.Hospitals
                .Where(h => string.IsNullOrEmpty(region) || string.Equals(h.Region, region, StringComparison.OrdinalIgnoreCase))
                .Where(h => string.IsNullOrEmpty(type) || string.Equals(h.Type, type, StringComparison.OrdinalIgnoreCase))
                .Where(h => string.IsNullOrEmpty(area) || string.Equals(h.Area, area, StringComparison.OrdinalIgnoreCase))
                .Where(h => string.IsNullOrEmpty(network) || (h.Networks ?? "").Split(',').Contains(network, StringComparer.OrdinalIgnoreCase))
                .Select(h => new { h.HnetName, h.HnetAddress, h.HnetPhone, h.HnetFax })
                .ToList());
    }
}

/// One place of the medical network (the apps' MobmHospitalNetwork) with the codes it is found by: region (MED_REGION),
/// type (MED_TYPE), area (MED_AREA) and the networks it belongs to (MED_NETWORK codes, comma-separated).
public sealed class Hospital
{
    public string HnetName { get; set; }
    public string HnetAddress { get; set; }
    public string HnetPhone { get; set; }
    public string HnetFax { get; set; }
    public string Region { get; set; }
    public string Type { get; set; }
    public string Area { get; set; }
    public string Networks { get; set; }
}
