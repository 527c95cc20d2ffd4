/*
 * Maps remote URLs and tour ids to paths under one base directory, and creates that directory when
 * the base is set. EvalForFile and EvalForUwrLocal give local file locations. EvalForUwrRemote
 * prefixes a URL that starts with '/' with the value read from Configuration under
 * Cfg.BackendPrefix, and returns any other URL unchanged.
 */
using System.IO;
using System.Linq;
using Domain.Contracts;
using Domain.Entities;

namespace App.Gateways
{
    public class PersistencePathsEvaluator : IPersistencePathsEvaluator
    {
        private string Base;

        public PersistencePathsEvaluator(string @base = null)
        {
            SetBase(@base);
        }

        public void SetBase(string @base)
        {
            // A null base leaves the current Base as it is.
            if (@base is null) return;
            Base = @base;
            if (!Directory.Exists(Base)) Directory.CreateDirectory(Base);
        }

        public string EvalForFile(string url)
        {
            if (url[0] == '/')
            {
                return Base + url;
            }
            string prefix = url.Substring(0, NthIndexOf(url, '/', 3));
            return url.Replace(prefix, Base).Split('?')[0];
        }


        public string EvalForMeta(int tourId)
        {
            return $"{Base}/meta/meta{tourId}.json";
        }

        public string EvalForDatabase()
        {
            return Base + "/database.db";
        }

        public string EvalForUwrLocal(string url)
        {
             return "file://" + Base + url;
        }

        public string EvalForUwrRemote(string url)
        {
            if (url[0] != '/') return url;
            return Configuration.Value<string>(Cfg.BackendPrefix) + url;
        }

        private static int NthIndexOf(string s, char c, int n)
        {
            // Counts characters until the n-th match of c. That count is the index of that match,
            // and it equals the length when there are fewer than n matches.
            var count = s.TakeWhile(x => (n -= x == c ? 1 : 0) > 0).Count();
            return count == s.Length ? -1 : count;
        }
    }
}
