/*
 * The asset-bundle service that AppRoot adds at start: one instance for the run.
 */
using UnityEngine;

namespace Talvenia.ABSystem
{
    public class AssetBundleManager : MonoBehaviour
    {
        public static AssetBundleManager Instance { get; private set; }

        void Awake()
        {
            Instance = this;
        }
    }
}
