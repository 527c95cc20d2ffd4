/*
 * Immutable update-screen state. Only the UpdateInfo constructor marks an update as available. It
 * copies the critical flag and the download link, and picks the message for the given language, or
 * an empty string when the info has no message.
 */
using UiKit.Base;
using Domain.Entities;

namespace App.Ui.Update {
    public class UpdateState : IState {
        public readonly bool UpdateAvailable;
        public readonly bool IsCritical;
        public readonly string Message;
        public readonly string UpdUrl;

        public UpdateState() {
            UpdateAvailable = false;
        }

        public UpdateState(CheckUpdateProblem problem) {
            UpdateAvailable = false;
        }

        public UpdateState(UpdateInfo info, string lang) {
            UpdateAvailable = true;
            IsCritical = info.IsCritical;
            if(info.Message.HasValue){
                Message = info.Message.Value.GetForLocaleOrDefault(lang);
            }                
            else {
                Message = string.Empty;
            }             
            UpdUrl = info.DownloadLink;               
        }
    }
}
