/// <summary>
/// Plain data naming one package and its build pipeline, handed to PatchOperation by StartDownload.
/// </summary>
public class YooAssetInfo
{
    public string packageName;
    public string buildPipeline;
    public string packageVersion;
}
