/*
 * Static cache that loads assets by bare file name through YooAssets and keeps one handle per key.
 * Both getters strip the extension and folder, append an optional suffix, and load and cache on a
 * miss. While the active scene's name contains "BY_Game", new handles are also recorded in a scene
 * set. ReleaseAssetHandle releases that set and drops those keys from the main cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using YooAsset;
using Object = UnityEngine.Object;

public class YooAssetUtil
{
    private static Dictionary<string, AssetHandle> s_assetDic = new();
    
    private static Dictionary<string, AssetHandle> sceneAssetDict = new(); // 存放当前场景下的资源handle引用。

    /// <summary>
    /// Example: "ui/Icon.png" with suffix "_s" becomes key "Icon_s", so assets in different folders
    /// with the same name share one key.
    /// </summary>
    public static Object GetAsset(string assetKey, string suffix = "")
    {
        // 先把后缀名剔除掉
        assetKey = Path.GetFileNameWithoutExtension(assetKey);
        // 再把文件夹前缀剔除掉
        var lastSlach = assetKey.LastIndexOf("/");
        if (lastSlach != -1)
        {
            assetKey = assetKey.Substring(lastSlach + 1);
        }

        if (!string.IsNullOrEmpty(suffix))
        {
            assetKey += suffix;
        }
       
        if (!s_assetDic.ContainsKey(assetKey) || s_assetDic[assetKey] == null)
        {
      
                var handle = YooAssets.LoadAssetSync(assetKey);
                s_assetDic.Add(assetKey, handle);
            
            
            // Handles loaded in other scenes stay only in s_assetDic, and ReleaseAssetHandle does
            // not release them.
            if (SceneManager.GetActiveScene().name.Contains("BY_Game") && !sceneAssetDict.ContainsKey(assetKey)) //只缓存当前游戏场景下的资源   
            {
                sceneAssetDict.Add(assetKey, handle);
            }
            return handle.AssetObject;
        }
        else if(s_assetDic.ContainsKey(assetKey) && s_assetDic[assetKey] != null)
        {
            return s_assetDic[assetKey].AssetObject;
        }

        return null;
    }

    public static async UniTask<Object> GetAssetAsync(string assetKey,string suffix="")
    {
            // 先把后缀名剔除掉
            assetKey = Path.GetFileNameWithoutExtension(assetKey);
            // 再把文件夹前缀剔除掉
            var lastSlach = assetKey.LastIndexOf("/");
            if (lastSlach != -1)
            {
                assetKey = assetKey.Substring(lastSlach + 1);
            }

            if (!string.IsNullOrEmpty(suffix))
            {
                assetKey += suffix;
            }


            if (!s_assetDic.ContainsKey(assetKey) || s_assetDic[assetKey] == null)
            {
                
                    var handle = YooAssets.LoadAssetAsync(assetKey);
                    // While this awaits, another call may cache the same key; then this handle is
                    // released and the cached one is used, so no handle is left unreleased.
                    await handle.ToUniTask();



                    if (!s_assetDic.ContainsKey(assetKey))
                    {
                        s_assetDic.Add(assetKey, handle);
                    }
                    else
                    {
                        handle.Release();
                        handle = s_assetDic[assetKey];
                    }

              

                // The handle here may be the one already cached by another call, not the one
                // loaded above.
                if (SceneManager.GetActiveScene().name.Contains("BY_Game") && !sceneAssetDict.ContainsKey(assetKey)) //只缓存当前游戏场景下的资源
                {
                    sceneAssetDict.Add(assetKey, handle);
                }
                return handle.AssetObject;
            }
            else if (s_assetDic.ContainsKey(assetKey) && s_assetDic[assetKey] != null)
            {
                return s_assetDic[assetKey].AssetObject;
            }

            return null;
        }

    /// <summary>
    /// Keys are removed from s_assetDic as well, so a later GetAsset reloads rather than returning
    /// a released handle.
    /// </summary>
    public static void ReleaseAssetHandle()
    {
        foreach (var assetHandle in sceneAssetDict)
        {
            if (s_assetDic.ContainsKey(assetHandle.Key))
            {
                s_assetDic.Remove(assetHandle.Key);
            }
            assetHandle.Value.Release();
        }
        // Cleared after the loop, since changing a dictionary during foreach throws.
        sceneAssetDict.Clear();
    }
}
