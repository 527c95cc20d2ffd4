/*
 * Contract to open a database at a given path and later close it.
 */
namespace Domain.Contracts
{
    public interface IDatabaseDependencyRuleViolation
    {
        void Open(string dbPath);
        void Close();
    }
}
