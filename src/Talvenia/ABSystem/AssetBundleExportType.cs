using UnityEngine;
using UnityEngine.UI;

namespace Talvenia.ABSystem
{
    /// <summary>
    /// AB包加载类型
    /// </summary>
    public enum AssetBundleExportType
    {
        /// <summary>
        /// 包含其他包的依赖
        /// </summary>
        Asset = 1,
        /// <summary>
        /// 单独记录依赖包，不包括资源，取决于抽取出的依赖包的多少打包时间会很长
        /// </summary>
        Root = 2,
        /// <summary>
        /// 单纯的资源包
        /// </summary>
        Standalone = 4,
        /// <summary>
        /// 根包和资源包的组合
        /// </summary>
        RootAsset = Asset | Root,
    }
}
