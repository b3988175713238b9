/*
 * Pairs a Tovar with its index. The index is -1 when none is given, because every constructor
 * chains to the parameterless one.
 */
namespace Models
{
	public class TovarData
	{
		public TovarData()
		{
			TovarIndex = -1;
		}
		
		public TovarData(Tovar tovar) : this()
		{
			Tovar = tovar;
		}

		public TovarData(Tovar tovar, int tovarIndex) : this(tovar)
		{
			TovarIndex = tovarIndex;
		}

		public Tovar Tovar { get; set; }
		public int TovarIndex { get; set; }
	}
}
