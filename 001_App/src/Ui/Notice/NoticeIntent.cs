/*
 * Defines the only notice intent, NoticeText, which carries ready-to-show text: a string kept as
 * is, or an R value passed through Localization.Localized on construction.
 */
using Domain.Entities;
using UiKit.Base;

namespace App.Ui.Notice {
    
    public abstract class NoticeIntent : IIntent {
        public class NoticeText : NoticeIntent {
            public readonly string Text;
            public NoticeText(R text) {
                Text = Localization.Localized(text);
            }

            public NoticeText(string text) {
                Text = text;
            }
        }
    }
}
