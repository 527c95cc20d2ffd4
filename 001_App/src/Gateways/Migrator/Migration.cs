/*
 * Base for cache migrations: each has a version and runs against the cache folder path.
 */
using Domain.Entities;

namespace App.Gateways.Migrator {
    public abstract class Migration {
        public abstract SemVersion Version { get; }
        
        public abstract void Execute(string cachePath);

        public override string ToString() => $"Migration {Version}";
    }
}
