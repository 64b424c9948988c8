// Stand-in for ScriptableObject-Architecture's FloatVariable: a number kept in an asset.
using UnityEngine;

namespace ScriptableObjectArchitecture
{
    public class FloatVariable : ScriptableObject
    {
#pragma warning disable CS0649 // Set by the host, as loading the saved asset would.
        [SerializeField]
        private float value;
#pragma warning restore CS0649

        public float Value => value;
    }
}
