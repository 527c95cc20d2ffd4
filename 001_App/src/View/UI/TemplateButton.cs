/*
 * Holds one image whose sprite callers replace through SetInfo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.View.UI {
	public class TemplateButton : MonoBehaviour
	{
		[SerializeField]
		private Image image;

        public void SetInfo(Sprite sprite)
		{
			image.sprite = sprite;
		}
	}
}
