namespace Domain.Contracts
{
    /*
		Service that reports on the locations of files
		and other things we do not want to hard code into domain logic.
    */

    public interface IPersistencePathsEvaluator
    {
        /// <summary>
        /// Base directory that the other evaluations are resolved against.
        /// </summary>
        void SetBase(string @base);
        /// <summary>
        /// Maps a remote file url to its local location.
        /// </summary>
        string EvalForFile(string url);
        string EvalForMeta(int tourId);
        string EvalForDatabase();
        /// <summary>
        /// Separate evaluations for local and remote urls used with web requests.
        /// </summary>
        string EvalForUwrLocal(string url);
        string EvalForUwrRemote(string url);
    }
}
