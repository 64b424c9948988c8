/*
 * A Zoning asset holds ZoneElements, each pairing a Material with candidate textures and colors
 * indexed by zoning. SetZoningByIndex clamps the index to the last index of the longest list
 * across all elements and passes it to each element. Each element then asks its MaterialProps for
 * the texture and color at that index and applies whichever changes are switched on. Select uses
 * the index set in the Inspector, and SelectRandomZoning picks one at random within range.
 */
using UnityEngine;

namespace IxraLin.Game.Level
{
    [CreateAssetMenu(menuName = "Framework/Game/"+"Zoning")]
    public class Zoning : ScriptableObject
    {
        [SerializeField] private ZoneElement[] elements;

        [Space(20)]
        [SerializeField] private int selectedZoningIndex;

        public void Select()
        {
            SetZoningByIndex(selectedZoningIndex);
        }

        public void SetZoningByIndex(int index)
        {
            // With texture lists of 3 and 5 and a color list of 2, Max is 4, so an index of 7
            // becomes 4 and -1 becomes 0.
            int clampedIndex = Mathf.Clamp(index, 0, Max());
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i].SetMaterialTexture(clampedIndex);
            }
        }

        public void SelectRandomZoning()
        {
            // Integer Random.Range excludes its upper bound, so Max() + 1 lets the last index be
            // picked.
            SetZoningByIndex(Random.Range(Min(), (Max() + 1)));
        }

        private int Min()
        {
            return 0;
        }

        private int Max()
        {
            int maxTextureAmount = 0;
            int maxColorAmount = 0;

            for (int i = 0; i < elements.Length; i++)
            {
                if (elements[i].MaterialProps.Textures != null)
                {
                    int len = elements[i].MaterialProps.Textures.Length;
                    // Comparing against len while storing len - 1 still yields the largest length
                    // minus one: lengths 3 then 4 give 2, then 3, and a later length of 3 leaves
                    // 3.
                    if (len>maxTextureAmount) maxTextureAmount = len -1;
                }
                
                if (elements[i].MaterialProps.Colors != null)
                {
                    int len = elements[i].MaterialProps.Colors.Length;
                    if (len>maxColorAmount) maxColorAmount = len -1;
                }
            }

            // The result is the last valid index of the longest texture or color list, or 0 when
            // every list is null or empty.
            if (maxTextureAmount > maxColorAmount)
            {
                return maxTextureAmount;
            }
            else
            {
                return maxColorAmount;
            }

        }
    }

    /// <summary>
    /// Drives one material; textureId and colorId are the property names that SetTexture and
    /// SetColor write on it.
    /// </summary>
    [System.Serializable]
    public class ZoneElement
    {
        [SerializeField] private Material material;
        [SerializeField] private MaterialProps materialProps;
        [SerializeField] private string textureId = "Texture2D_7500B967";
        [SerializeField] private string colorId = "Color_1419722C";

        public MaterialProps MaterialProps => materialProps;

        public void SetMaterialTexture(int index)
        {
            // The index is clamped to the longest list, so a shorter list yields null or white
            // here. A null texture is skipped, but white is still written when color change is
            // active.
            Texture texture = materialProps.GetTextureByIndex(index);
            Color color = materialProps.GetColorByIndex(index);
            
            if (texture != null && materialProps.TextureChangeIsActive)
            {
                material.SetTexture(textureId, texture);
            }

            if (materialProps.ColorChangeIsActive)
            {
                material.SetColor(colorId, color);
            }
        }
    }

    /// <summary>
    /// Candidate textures and colors for one element, indexed by zoning, with switches for which
    /// kind is applied; texture changes default to on and color changes to off.
    /// </summary>
    [System.Serializable]
    public class MaterialProps
    {
        [SerializeField] private bool textureChangeIsActive = true;
        [SerializeField] private bool colorChangeIsActive;

        [Space(10)]
        [SerializeField] private Color[] colors;
        [SerializeField] private Texture[] textures;

        public Texture[] Textures => textures;

        public Color[] Colors => colors;

        public bool ColorChangeIsActive => colorChangeIsActive;

        public bool TextureChangeIsActive => textureChangeIsActive;

        public Texture GetTextureByIndex(int index)
        {
            // Only the upper bound is checked, because Zoning already clamps the index to 0 or
            // above before it reaches here.
            if (textures.Length <= index)
            {
                return null;
            }
            
            return textures[index];
        }

        public Color GetColorByIndex(int index)
        {
            if (colors.Length <= index)
            {
                return Color.white;
            }

            return colors[index];
        }
    }
}
