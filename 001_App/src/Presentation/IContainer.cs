/*
 * Contravariant container of T items supporting replace, add, remove and clear.
 */
namespace App.Presentation
{
    public interface IContainer<in T>
    {
        void Replace(T co);
        void Add(T co);
        void Remove(T co);
        void Clear();
    }
}
