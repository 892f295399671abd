using YooAsset;

public class PatchOperation : GameAsyncOperation
{
    public PatchOperation(YooAssetInfo packageInfo, YooAssetInfo packageInfoSound, EPlayMode playMode)
    {
    }

    protected override void OnStart()
    {
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnAbort()
    {
    }
}
