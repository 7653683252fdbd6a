namespace A
{
	// Hidden data: the two hash-named readers the trial and embeddable-key forms take their
	// numbers and texts from. The tables are not part of the source; the accessors return 0 and
	// null.

	internal class c583c0cad19048044beb7a39043137778
	{
		internal static int c4faea19debfe03ddab66e106bb0154f2(int offset)
		{
			return 0;
		}

		internal static float c4bfb0d3578439fcc465fe8c7fb019555(int offset)
		{
			return 0f;
		}
	}

	internal class cd545e86aaea86072679351f3a5372622
	{
		internal static string cf9084e829cc9d7770871fc0db3861b9f(int offset)
		{
			return null;
		}
	}
}
