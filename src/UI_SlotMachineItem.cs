/*
 * Holds one reel symbol's fruit index and shows its sprite; InitFromController sets both.
 */
using UnityEngine;
using UnityEngine.UI;

    public class UI_SlotMachineItem : MonoBehaviour
    {
        [SerializeField] public Image iconImage;
        public int pos;
        public int fruitIndex;
       
        public void InitFromController(int index, int _fruitIndex, Sprite spr)
        {
            fruitIndex = _fruitIndex;
            iconImage.sprite = spr;           
        }
    }
