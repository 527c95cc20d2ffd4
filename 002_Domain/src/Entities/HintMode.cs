/*
 * Three hint modes, with Once as the default value 0.
 */
namespace Domain.Entities
{
    public enum HintMode
    {
        Once, OncePerLaunch, Every
    }
}
