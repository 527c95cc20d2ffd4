/*
 * A lobby tab view whose caption is set through Title and whose highlight object TabBar shows or
 * hides through Select and UnSelect.
 */
using TMPro;
using UnityEngine;

namespace App.Presentation.LobbyTabBarComponent
{
    public class LobbyTab : App.Presentation.TabBarComponent.TabBase
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private GameObject highlight;


        public string Title
        {
            set => title.text = value;
        }

        public override void Select()
        {
            highlight.SetActive(true);
        }

        public override void UnSelect()
        {
            highlight.SetActive(false);
        }
    }
}
