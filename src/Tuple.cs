/*
 * A generic value-type pair and triple with settable items; as structs, a default instance, such
 * as a failed TryGetValue result, holds default items.
 */
namespace Selvavan.Microbes
{
	public struct Tuple<Q, R, S>
	{
		public Q Item1 { get; set; }
		public R Item2 { get; set; }
		public S Item3 { get; set; }

		public Tuple(Q item1, R item2, S item3)
			: this()
		{
			Item1 = item1;
			Item2 = item2;
			Item3 = item3;
		}
	}

	public struct Tuple<Q, R>
	{
		public Q Item1 { get; set; }
		public R Item2 { get; set; }

		public Tuple(Q item1, R item2)
			: this()
		{
			Item1 = item1;
			Item2 = item2;
		}
	}
}
