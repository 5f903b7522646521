/*
 * One save slot entry in the room selection list, holding its editable name, last-modified date
 * text and thumbnail. SetImage reduces the texture size to its simplest width-to-height ratio and
 * scales that ratio up to cover a 288 × 162 box before showing the texture as a sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu
{
    public class SaveSlot : MonoBehaviour
    {
        [SerializeField] private TMP_InputField saveName;

        [SerializeField] private TextMeshProUGUI date;
    
        [SerializeField] private Image saveImage;

        private const float TARGET_WIDTH = 288;
        private const float TARGET_HEIGHT = 162;
    
        private Vector2 _aspectRatio;
    
        public string GetDate() => date.text;

        public void SetDate(string newDate)
        {
            date.text = newDate;
        }
    
        public string GetSaveName() => saveName.text;

        public void SetSaveName(string newSaveName)
        {
            saveName.text = newSaveName;
        }

        public void SetImage(Texture2D tex)
        {
            GetAspectRatio(tex.width, tex.height);

            // Example: 1920×1080 has a greatest common divisor of 120 and reduces to 16×9. The
            // multiple is (int)max(288/16, 162/9) = 18, so the image becomes 288×162. A ratio
            // whose reduced width is already 288 or more, such as 683×384 from 1366×768, leaves
            // the size unchanged.
            if (_aspectRatio.x < TARGET_WIDTH)
            {
                var multiple = (int)Mathf.Max(TARGET_WIDTH / _aspectRatio.x, TARGET_HEIGHT / _aspectRatio.y);
                saveImage.rectTransform.sizeDelta = _aspectRatio * multiple;
            }
            
            // The sprite covers the whole texture and its pivot is at the bottom-left corner
            // (Vector2.zero).
            saveImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        }

        private void GetAspectRatio(int width, int height)
        {
            var greatestCommonDivisor = GetGreatestCommonDivisor(width, height);
            _aspectRatio = new Vector2(width / greatestCommonDivisor, height / greatestCommonDivisor);
        }

        private int GetGreatestCommonDivisor(int a, int b)
        {
            if (b == 0) return a;
            // Euclid's algorithm: gcd(1920, 1080) → gcd(1080, 840) → gcd(840, 240) → gcd(240, 120)
            // → gcd(120, 0) = 120.
            return GetGreatestCommonDivisor(b, a % b);
        }

        public Texture2D GetTexture()
        {
            return saveImage.sprite.texture;
        }
    }
}
