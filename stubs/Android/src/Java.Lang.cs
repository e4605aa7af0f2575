// Stand-in for Java.Lang.Object (Mono.Android): the base of the Java-bound types below. It holds no
// Java peer; it only keeps the type shapes of the Xamarin.Android binding.
namespace Java.Lang
{
    public class Object
    {
    }
}
