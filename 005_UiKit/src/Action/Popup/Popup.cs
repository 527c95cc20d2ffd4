/*
 * Draws one popup from a state: background, optional title, body, and a pool of buttons resized to
 * the state's button count. Text colour is chosen from the background brightness and passed on to
 * the buttons. Buttons created at runtime are injected through the container, because Unity's
 * Instantiate bypasses Zenject injection.
 */
using System.Collections.Generic;
using UiKit.Zenject;
using UiKit.Action.Popup;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

namespace UiKit.Action.Popup
{
    public class Popup : MonoBehaviour, INeedInjectBeforeUse
    {
        [SerializeField] private Image bg;
        [SerializeField] private GameObject titleObj;
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI body;
        [SerializeField] private PopupButton buttonPrefab;
        [SerializeField] private Transform buttonParent;
        [Inject] private DiContainer container;

        private readonly List<PopupButton> buttons = new List<PopupButton>();

        public void Render(ActionPopupState state)
        {
            bg.color = state.bg;
            titleObj.SetActive(!string.IsNullOrEmpty(state.title));
            
            title.text = state.title;
            body.text = state.body;

            // Picks a contrasting text colour from the summed RGB. Above 1.5 gives black: for
            // example, bg (1, 1, 0.2) sums to 2.2. A black bg sums to 0 and gives white.
            Color textColor = state.bg.r + state.bg.g + state.bg.b > 1.5F
                ? Color.black
                : Color.white;

            title.color = textColor;
            body.color = textColor;

            if (state.buttons != null && state.buttons.Count > 0)
            {
                buttonParent.gameObject.SetActive(true);
                // Grows or trims the pool to match exactly. With 2 pooled and 5 requested it
                // instantiates 3. With 5 pooled and 2 requested it destroys the last 3.
                if (buttons.Count < state.buttons.Count)
                {
                    var count = state.buttons.Count - buttons.Count;
                    for (var i = 0; i < count; i++)
                    {
                        var popupButton = Instantiate(buttonPrefab, buttonParent);
                        buttons.Add(popupButton);

                        // Passing true includes inactive children, so disabled components get
                        // injected too.
                        var injectables = popupButton.gameObject.GetComponentsInChildren<INeedInjectBeforeUse>(true);
                        foreach (var injectable in injectables)
                        {
                            container.Inject(injectable);
                        }
                    }
                }
                else if (buttons.Count > state.buttons.Count)
                {
                    // Iterates backwards so RemoveAt does not shift indices still to be visited.
                    for (var i = buttons.Count - 1; i >= state.buttons.Count; i--)
                    {
                        Destroy(buttons[i].gameObject);
                        buttons.RemoveAt(i);
                    }
                }

                // The pool size now equals the state's count, so indexing state.buttons by i stays
                // in range.
                for (int i = 0; i < buttons.Count; i++)
                {
                    buttons[i].SetInfo(state.buttons[i], textColor);
                }

                return;
            }
            
            // With no buttons the pool is kept but hidden, ready for reuse on the next render.
            buttonParent.gameObject.SetActive(false);
        }

    }
}
