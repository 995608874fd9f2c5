/*
 * Feeds server language JSON to a fresh Dict: btn1 comes back as its value upper-cased, while
 * btn424242's server value goes unused.
 */
using UnityEngine;
using Xunit;

public class DictTests {
	[Fact]
	public void ServerTextsReplaceOnlyIdsTheTableHolds() {
		new GameObject("Dict").AddComponent<Dict>();
		Dict.setLangJSON("[{\"id\":\"btn1\",\"value\":\"Courses\"},{\"id\":\"btn424242\",\"value\":\"Nope\"}]");
		Assert.Equal("COURSES", Dict.GetButton(1));
		Assert.Equal("BTN424242", Dict.GetButton(424242));
	}
}
