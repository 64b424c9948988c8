using UnityEngine;
using static Example.SceneKit;

namespace Example
{
    /// <summary>The Boot scene: it loads Game at once; the analytics lifecycle object stays across scenes.</summary>
    public static class BootScene
    {
        public static void Build()
        {
            Node("DefaultSceneLoader").Add<DefaultSceneLoader>();
            Node("UmengAndroidLifeCycleCallBack").Add<UmengAndroidLifeCycleCallBack>();
        }
    }
}
