/*
 * Immutable notice state holding only the text. CreateEmptyState uses null, which views treat as
 * nothing to show, and ChangeText wraps any given string.
 */
using UiKit.Base;

namespace App.Ui.Notice {
    public class NoticeState : IState {
        public readonly string Text;

        private NoticeState(string text) {
            Text = text;
        }

        public static NoticeState CreateEmptyState() {
            return new NoticeState(null);
        }

        public static NoticeState ChangeText(string text) {
            return new NoticeState(text);
        }
    }
}
