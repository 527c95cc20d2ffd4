/*
 * Mutable value type describing an estate: numeric id, title, tour count, a Preview string and a
 * Created string kept as text. ToString lists all five after an "Estate :" prefix.
 */
namespace Domain.Entities
{
    public struct Estate
    {
        public Estate(int id, string title, int tourCount, string preview, string created)
        {
            Id = id;
            Title = title;
            TourCount = tourCount;
            Preview = preview;
            Created = created;
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public int TourCount { get; set; }
        public string Preview { get; set; }
        public string Created { get; set; }

        public override string ToString() => $"Estate : {Id} | {Title} | {TourCount} | {Preview} | {Created}";
    }
}
