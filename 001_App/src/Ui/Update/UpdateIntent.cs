/*
 * Intents for the update screen: start a check, open an update at the URL it carries, or skip the
 * current update.
 */
using UiKit.Base;

namespace App.Ui.Update {
    public abstract class UpdateIntent : IIntent {
        public class CheckForUpdate : UpdateIntent{}

        public class Update : UpdateIntent {
            public readonly string Url;

            public Update(string url) {
                Url = url;
            }
        }

        public class Skip : UpdateIntent{}
    }
}
