/*
 * Toggles a check mark's visibility on each pointer click, keeping the state in the Image's
 * enabled flag and raising OnActiveChanged on every assignment, even an unchanged one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CheckBoxButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image checkImage;
        public System.Action<bool> OnActiveChanged;
        public bool Active
        {
            get { return checkImage.enabled; }
            set
            {
                checkImage.enabled = value;
                OnActiveChanged?.Invoke(value);
            }
        }
        public void OnPointerClick(PointerEventData data)
        {
            Active = !Active;
        }
    }
