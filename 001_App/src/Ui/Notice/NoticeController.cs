/*
 * On Click, wraps the serialized localizationTag in a NoticeText intent and dispatches it to the
 * injected presenter, so it must be injected before use.
 */
using Domain.Entities;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace App.Ui.Notice {
    public class NoticeController : MonoBehaviour, INeedInjectBeforeUse {
        [SerializeField] private R localizationTag;

        [Inject] private NoticePresenter noticePresenter;
        
        public void Click() {
            noticePresenter.Dispatch(new NoticeIntent.NoticeText(localizationTag));
        }
    }
}
