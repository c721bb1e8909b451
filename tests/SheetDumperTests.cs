using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SheetDumperTests
{
	[Fact]
	public void RuleTextWrapsAtWordsAndAnOverlongWordDropsIt()
	{
		var dumper = new GameObject().AddComponent<SheetDumper>();
		Assert.Equal("stand\nup now", dumper.resolveTextSize("stand up now", 8));
		Assert.Null(dumper.resolveTextSize("stand upwards now", 5));
	}
}
