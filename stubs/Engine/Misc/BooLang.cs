// Stand-in for Unity's old Boo runtime list (Boo.Lang.List<T>): the BCL list under that name.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}
