/*
 * An asset naming the scene a level loads; the getter is virtual, so subclasses can supply the
 * name another way.
 */
using UnityEngine;

namespace IxraLin.Game.LevelSystem
{
    [CreateAssetMenu(menuName = "Framework/Game/"+"Level")]
    public class Level : ScriptableObject
    {
        [SerializeField] protected string sceneNameToLoad;

        public virtual string SceneNameToLoad => sceneNameToLoad;

    }
}
