/*
 * The two kinds of update-check failure: the check threw, or no update is available.
 */
namespace App.Ui.Update {
    public abstract class CheckUpdateProblem {
        public class ExceptionCheckUpdate : CheckUpdateProblem{}
        public class NotAvailableUpdate : CheckUpdateProblem{}
    }
}
