// Stand-in for the C5 collections library's IList<T>, the list interface that C5.ArrayList<T> implements.
namespace C5
{
	public interface IList<T> : System.Collections.Generic.IList<T> { }
}
