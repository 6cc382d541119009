/*
 * A System.Random with both constructors; a fixed seed repeats the sequence.
 */
namespace Salad
{
	public class SaladRandom : System.Random
	{
		public SaladRandom()
		{
		}

		public SaladRandom( int seed ) : base( seed )
		{
		}
	}
}
