/*
 * Minimal user entity holding only a settable integer Id.
 */
namespace Domain.Entities
{
    public class User
    {
        public int Id { get; set; }

        public User()
        {
        }
    }
}
