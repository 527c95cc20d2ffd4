/*
 * Immutable pair of a user name and token; ToString joins them as "name | token".
 */
namespace Domain.Entities
{
    public struct Credentials
    {
        public readonly string Token;
        public readonly string Name;

        public Credentials(string name, string token)
        {
            this.Name = name;
            this.Token = token;
        }

        public override string ToString() => Name + " | " + Token;
    }
}
