/*
 * Tests level geometry helpers and small visual effects that animate over time and then destroy
 * themselves. The effect tests advance Engine.Run in steps and check scale, position and alpha.
 * They also check whether the Unity object has been destroyed, which makes it compare equal to
 * null.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShapeAndEffectTests : GameTest
{
	[Fact]
	public void RemoveDupplicatedDropsAdjacentRepeatsFromEveryArray() {
		var via = new ViaColors2(0, 0, 1, 1, "red");
		var level = new Level(7, 9, 6) {
			x = new[] { 0, 0, 1, 1, 1, 0 },
			y = new[] { 0, 0, 0, 1, 1, 0 },
			dots = new[] { 1, 2, 3, 4, 5, 6 },
			attr = new[] { 7, 8, 9, 10, 11, 12 },
			viaColors2 = new[] { via },
		};

		// Index 1 repeats (0,0) and index 4 repeats (1,1), so both are dropped from x, y, dots and
		// attr alike, leaving four entries. viaColors2 is kept as it was.
		level.RemoveDupplicated();

		Assert.Equal(new[] { 0, 1, 1, 0 }, level.x);
		Assert.Equal(new[] { 0, 0, 1, 0 }, level.y);
		Assert.Equal(new[] { 1, 3, 4, 6 }, level.dots);
		Assert.Equal(new[] { 7, 9, 10, 12 }, level.attr);
		Assert.Same(via, level.viaColors2.Single());
	}

	[Fact]
	public void NormalizeCentresYAndRecordsBothShifts() {
		var level = new Level(7, 9, 4) { x = new[] { 0, 1, 2, 3 }, y = new[] { 1, 2, 3, 4 } };

		// y values 1 to 4 shift by 2 to become 3 to 6, and normal records 2. normalx records 2 as
		// well, but x is left unchanged.
		level.Normalize();

		Assert.Equal(new[] { 3, 4, 5, 6 }, level.y);
		Assert.Equal(2, level.normal);
		Assert.Equal(2f, level.normalx);
		Assert.Equal(new[] { 0, 1, 2, 3 }, level.x);
	}

	[Fact]
	public void ButtonPulsesThenRestsAndStopsWhenDeactivated() {
		var scaler = new GameObject("button").AddComponent<ButtonScaler>();

		// The scale rises above 1 for part of each cycle, rests at exactly 1, then pulses again.
		// After Deactive it settles at 1 and Active is false.
		Engine.Run(0.3f);
		Assert.InRange(scaler.transform.localScale.x, 1.01f, 1.08f);
		Engine.Run(1.1f);
		Assert.Equal(1f, scaler.transform.localScale.x);
		Engine.Run(0.8f);
		Assert.True(scaler.transform.localScale.x > 1f);

		scaler.Deactive();
		Engine.Run(0.3f);
		Assert.Equal(1f, scaler.transform.localScale.x);
		Assert.False(scaler.Active);
	}

	[Fact]
	public void CircleWavePlaysOnceAndDestroysBothObjectsAfterOneSecond() {
		var wave = new GameObject("wave").AddComponent<CircleWaveControl>();
		wave.ps = new GameObject("particle").AddComponent<ParticleSystem>();
		var red = new Color(1, 0, 0);

		wave.Active(red);
		Assert.True(wave.ps.isPlaying);
		Assert.Equal(red, wave.ps.startColor);
		// The wave and its particle object both still exist at 0.9 s and are destroyed by 1.1 s.
		Engine.Run(0.9f);
		Assert.True(wave != null);

		var ps = wave.ps;
		Engine.Run(0.2f);
		Assert.True(wave == null);
		Assert.True(ps == null);
	}

	[Fact]
	public void CoinGainLabelFloatsUnderItsParentAndGoes() {
		var world = Start();
		var target = new GameObject("target").transform;
		target.position = new Vector3(1, 1, 0);

		// The label is parented to target at local (1.7, 0, -5). Half a second later it has risen
		// about 1 and faded to about half alpha, and it is gone by 1.1 s.
		world.Director.ActiveCoinGain("+3", 1.7f, 2.0f, target);
		var coin = Resources.FindObjectsOfTypeAll<GainCoin>().Single();
		Assert.Same(target, coin.transform.parent);
		Assert.Equal("+3", coin.GetComponent<tk2dTextMesh>().text);
		Assert.Equal(new Vector3(1.7f, 0, -5), coin.transform.localPosition);

		Engine.Run(0.5f);
		Assert.InRange(coin.transform.localPosition.y, 0.9f, 1.1f);
		Assert.InRange(coin.GetComponent<tk2dTextMesh>().color.a, 0.4f, 0.6f);
		Engine.Run(0.6f);
		Assert.True(coin == null);
	}

	[Fact]
	public void StarFliesFromAndToAndCallsBackOnLanding() {
		var world = Start();
		bool landed = false;

		// The star is still in flight at 0.2 s, between y 3 and 4.5 on its way to 6. By 0.35 s it
		// has landed, run the callback and destroyed itself.
		world.Director.ActiveStarParticle(new Vector3(0, 0, 0), new Vector3(3, 6, 0), 3, () => landed = true);
		var star = Resources.FindObjectsOfTypeAll<ParticleControl>().Single();
		Engine.Run(0.2f);
		Assert.False(landed);
		Assert.InRange(star.transform.position.y, 3f, 4.5f);

		Engine.Run(0.15f);
		Assert.True(landed);
		Assert.True(star == null);
	}
}
