/*
 * Wraps a legacy UI Text so that UnityEvents can set it from either an int or a string; the int
 * overload writes the number's ToString form.
 */
using UnityEngine;
using DG.Tweening;
using IxraLin.Game;
using TMPro;
using UnityEngine.UI;

namespace IxraLin.Game.UI
{
    [AddComponentMenu("Framework/UI/Text")]
    public class Text : MonoBehaviour
    {
        [SerializeField] private UnityEngine.UI.Text text;

        public void SetText(int number)
        {
            text.text = number.ToString();
        }

        public void SetText(string text)
        {
           this.text.text = text;
        }
    }
}
