/*
 * List item that shows a title and a preview image. The image scales in from zero once the texture
 * task completes, and key and ItemData identify the item when it is clicked.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace App.Presentation.Widgets {
    public class MyListItemWidget : MonoBehaviour {
        [SerializeField] private Button button;

        [SerializeField] private TMPro.TextMeshProUGUI label;
        public Image img;

        public int key;

        public MyListWidget.ItemData ItemData;

        private void OnEnable() {
            img.rectTransform.localScale = Vector3.zero;
            // A preview already loaded grows in again.
            if (img.overrideSprite != null)
                StartCoroutine(Lerp01());
        }

        /// <summary>
        /// The title and key are set straight away, while the sprite is created only after the
        /// preview task completes. The sprite covers the whole texture and uses a centered pivot.
        /// </summary>
        public async void SetItemData(MyListWidget.ItemData data) {
            ItemData = data;

            img.rectTransform.localScale = Vector3.zero;

            Text = data.title;
            key = data.key;

            var tex2D = await data.preview;
            var sprite = Sprite.Create(tex2D, new Rect(Vector2.zero, new Vector2(tex2D.width, tex2D.height)),
                Vector2.one * 0.5f);

            // Unity's null check is true once the image has been destroyed, so a widget removed
            // during the await stops here.
            if (img == null)
                return;
            
            img.overrideSprite = sprite;

            StartCoroutine(Lerp01());
        }

        private IEnumerator Lerp01() {
            float t = 0;
            var rect = img.rectTransform;
            while (t < 1) {
                // At a rate of 4 per second the image reaches full size in about a quarter second.
                // Clamp01 caps the scale at exactly 1 even when t overshoots.
                t += Time.deltaTime * 4;
                rect.localScale = Vector3.one * Mathf.Clamp01(t);
                yield return null;
            }
        }

        public string Text {
            get => label.text;
            set => label.text = value;
        }

        public IObservable<Unit> ObserveClick() {
            return button.OnClickAsObservable();
        }
    }
}
