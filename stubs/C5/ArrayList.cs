// Stand-in for the C5 collections library's ArrayList<T>: a List<T> with AddAll.
using System.Collections.Generic;

namespace C5
{
	public class ArrayList<T> : List<T>, IList<T>
	{
		public void AddAll(IEnumerable<T> items) { AddRange(items); }
	}
}
