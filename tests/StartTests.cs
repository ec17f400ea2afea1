/*
 * Checks that the run opens paused under "Tap to Start", and that tapping it starts the clock and
 * carries the knight forward.
 */
using Xunit;

public class StartTests {
	[Fact]
	public void RunOpensPausedAndPlayStartsIt() {
		using (Play p = new Play("trans")) {
			Assert.Contains("Tap to Start", p.Screen());
			Assert.True(ButtonPause.pausing);
			p.Do("tap /Message/button0", "wait 2");
			Assert.False(ButtonPause.pausing);
			Assert.Contains("Time 00:02", p.Screen());
			Assert.True(Play.Get<BelriDor.Move>("/Player").transform.position.z > 15);
		}
	}
}
