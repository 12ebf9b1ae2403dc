/*
 * Checks DataValue's modes by sampling getValue at set times: fixed values, eased point moves, a
 * three-point move, acceleration with a limit, linear growth, a sine curve and curve points.
 */
using Xunit;

public class DataValueTests {

	[Fact]
	public void FixAndPointMovesWithEasing() {
		DataValue value = new DataValue();
		value.initFix(5f, 2f);
		Assert.Equal(5f, value.getValue());
		Assert.Equal(5f, value.getValue(100f));

		value.initPointMove(0f, 10f, 10f, DataValue.LINEAR);
		Assert.Equal(0f, value.getValue());
		// A call with no time steps on by one: the first gives the value at time 0, the next the
		// value at time 1.
		Assert.Equal(1f, value.getValue());
		Assert.Equal(5f, value.getValue(5f), 4);
		Assert.Equal(10f, value.getValue(11f));
		int[] modes = { DataValue.EASE_IN_LV2, DataValue.EASE_OUT_LV2, DataValue.EASE_INOUT_LV2, DataValue.EASE_INOUT_LV4, DataValue.EASE_OUT_LV7 };
		// Halfway from 0 to 10: ease-in gives 10 × 0.25, ease-out 10 × 0.75, both in-outs 5, and
		// the last mode 10 × (1 − 1/32).
		float[] halfway = { 2.5f, 7.5f, 5f, 5f, 10f * (1f - 1f / 32f) };
		for(int i = 0; i < modes.Length; i++) {
			value.initPointMove(0f, 10f, 10f, modes[i]);
			Assert.Equal(halfway[i], value.getValue(5f), 4);
			Assert.Equal(10f, value.getValue(10f), 1);
		}
		// An unknown mode holds the start value.
		value.initPointMove(0f, 10f, 10f, 99);
		Assert.Equal(0f, value.getValue(5f));

		value.initPointMove3(0f, 10f, 30f, 10f, DataValue.LINEAR, 20f, DataValue.EASE_IN_LV2);
		Assert.Equal(5f, value.getValue(5f), 4);
		// At 20 the second leg is 10 of its 20 frames in, eased in: 10 + 20 × 0.25 = 15.
		Assert.Equal(15f, value.getValue(20f), 4);
		Assert.Equal(30f, value.getValue(31f));
	}

	[Fact]
	public void AccelerateLinearAndSine() {
		DataValue value = new DataValue();
		value.initAccelerate(0f, 1f, 2f, 50f);
		// 1 × 4 + 2 × 4² / 2 = 20, then held at the limit 50; the second case falls by 1 a step to
		// −3 and stops at −5.
		Assert.Equal(20f, value.getValue(4f), 4);
		Assert.Equal(50f, value.getValue(10f));
		value.initAccelerate(0f, -1f, 0f, -5f);
		Assert.Equal(-3f, value.getValue(3f), 4);
		Assert.Equal(-5f, value.getValue(10f));

		value.initLinear(1f, 2f, 5f);
		Assert.Equal(7f, value.getValue(3f), 4);
		// Growth stops after 5 steps, 1 + 2 × 5 = 11; with 0 it never stops, 1 + 2 × 10 = 21.
		Assert.Equal(11f, value.getValue(10f), 4);
		value.initLinear(1f, 2f, 0f);
		Assert.Equal(21f, value.getValue(10f), 4);

		value.initSinCurve(0f, 10f, 0f, 60f);
		// These match 5 + 5·sin(2πt/60): 5 at 0, 10 at 15, 0 at 45.
		Assert.Equal(5f, value.getValue(0f), 4);
		Assert.Equal(10f, value.getValue(15f), 4);
		Assert.Equal(0f, value.getValue(45f), 4);
	}

	[Fact]
	public void CurvePointsLinearSplineRemoveAndSort() {
		DataValue value = new DataValue();
		value.initCurvePoint();
		Assert.Equal(0f, value.getValue(3f));
		value.addCurvePoint(10f, 5f, 0f, CurveData.LINEAR, 0f, 0f);
		value.addCurvePoint(0f, 1f, 0f, CurveData.LINEAR, 0f, 0f);
		value.addCurvePoint(20f, 9f, 0f, CurveData.FIX, 0f, 0f);
		// Points were added out of order, so they are sorted; before the first point the value is
		// its y, 1, and past the last it is 9.
		value.sortCurvePoint();
		Assert.Equal(1f, value.getValue(-1f));
		Assert.Equal(3f, value.getValue(5f), 4);
		Assert.Equal(7f, value.getValue(15f), 4);
		Assert.Equal(9f, value.getValue(25f));
		value.removePoint(1);
		// With the point at 10 removed, the line from (0, 1) to (20, 9) still gives 5 at 10.
		Assert.Equal(5f, value.getValue(10f), 4);
		Assert.Equal(9f, value.getValue(25f));

		// Handles at 90 degrees, length 2 out of the first point and 4 into the second: halfway
		// the Bezier y is 1/8 * 1 + 3/8 * (1 - 2) + 3/8 * (5 + 4) + 1/8 * 5.
		value.initCurvePoint();
		value.addCurvePoint(0f, 1f, 0f, CurveData.SPLINE, 90f, 2f);
		value.addCurvePoint(10f, 5f, 0f, CurveData.SPLINE, 90f, 4f);
		Assert.Equal(3.75f, value.getValue(5f), 4);
		Assert.Equal(5f, value.getValue(12f));
	}
}
