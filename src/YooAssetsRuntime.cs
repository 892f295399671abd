/*
 * Answers YooAsset's query whether a file is listed as built in, by looking it up in a
 * BuildinFileManifest asset loaded from Resources. GameQueryServices forwards to
 * StreamingAssetsHelper.FileExists. FileExists builds a package-to-file index on first use. It
 * then matches the package and file name, and the CRC too when CompareFileCRC is on.
 */
using System.Collections.Generic;
using UnityEngine;
using YooAsset;

/// <summary>
/// 内置文件清单
/// </summary>
public class BuildinFileManifest : ScriptableObject
{
    [System.Serializable]
    public class Element
    {
        public string PackageName;
        public string FileName;
        public string FileCRC32;
    }
    public List<Element> BuildinFiles = new List<Element>();
}

public class StreamingAssetsDefine
{
    public const string RootFolderName = "yoo";
}

public class GameQueryServices : IBuildinQueryServices
{
    /// <summary>
    /// Off by default, so a listed file name counts as present whatever its CRC.
    /// </summary>
    public static bool CompareFileCRC = false;

    public bool Query(string packageName, string fileName, string fileCRC)
    {
        return StreamingAssetsHelper.FileExists(packageName, fileName, fileCRC);
    }
}

/// <summary>
/// 流文件辅助类
/// 提供接口:StreamingAssetsHelper.FileExists()
/// </summary>
public sealed class StreamingAssetsHelper
{
    private class PackageQuery
    {
        /// <summary>
        /// Files of one package, keyed by file name.
        /// </summary>
        public readonly Dictionary<string, BuildinFileManifest.Element> Elements = new Dictionary<string, BuildinFileManifest.Element>(1000);
    }

    private static bool _isInit = false;
    private static readonly Dictionary<string, PackageQuery> _packages = new Dictionary<string, PackageQuery>(10);

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
        if (_isInit == false)
        {
            // The flag is set before loading, so a missing manifest is not retried and every later
            // query returns false.
            _isInit = true;

            var manifest = Resources.Load<BuildinFileManifest>("BuildinFileManifest");
            if (manifest != null)
            {
                // Dictionary.Add throws if one package lists the same file name twice.
                foreach (var element in manifest.BuildinFiles)
                {
                    PackageQuery package;
                    if (_packages.TryGetValue(element.PackageName, out package) == false)
                    {
                        package = new PackageQuery();
                        _packages.Add(element.PackageName, package);
                    }
                    package.Elements.Add(element.FileName, element);
                }
            }
        }
    }

    /// <summary>
    /// 查询文件是否存在
    /// 注意：会比对文件的CRC
    /// </summary>
    public static bool FileExists(string packageName, string fileName, string fileCRC32)
    {
        // The index is built lazily on the first query.
        if (_isInit == false)
            Init();
        
        PackageQuery package;
        if (_packages.TryGetValue(packageName, out package) == false)
            return false;

        BuildinFileManifest.Element element;
        if (package.Elements.TryGetValue(fileName, out element) == false)
            return false;

        if (GameQueryServices.CompareFileCRC)
        {
            // Plain string equality, so the CRC text must match exactly, including case.
            return element.FileCRC32 == fileCRC32;
        }
        else
        {
            return true;
        }
    }
}
