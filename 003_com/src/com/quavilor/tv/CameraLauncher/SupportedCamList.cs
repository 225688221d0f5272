/*
 * Data model for a JSON list of supported cameras, which Newtonsoft.Json fills through the
 * snake_case names: a version, representative models, and camera entries giving device name,
 * vendor id and product id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.quavilor.tv.CameraLauncher{
public class SupportedCamList
{
    [JsonProperty(PropertyName = "version")]
    public string Version { get; set; }
    [JsonProperty(PropertyName = "representative_models")]
    public string RepresentativeModels { get; set; }
    [JsonProperty(PropertyName = "camera")]
    public List<Cam> Camera { get; set; }
}

public class Cam
{
    [JsonProperty(PropertyName = "device_name")]
    public string DeviceName { get; set; }
    [JsonProperty(PropertyName = "vendor_id")]
    public string VendorId { get; set; }
    [JsonProperty(PropertyName = "product_id")]
    public string ProductId { get; set; }
}
}
