/*
 * DataValue holds a scalar animation curve and produces one value per frame after one of its init
 * methods has configured it. Each init method sets a mode in div and writes parameters into the
 * first curveData slots, reusing time, mode, splineRot and splinePow for mode-specific meanings
 * such as speed, acceleration, limit or wavelength. getValue() evaluates at the internal frame
 * counter now and advances it, while getValue(float) evaluates at any time without changing state.
 * The point-list mode is built by initCurvePoint followed by addCurvePoint calls, with
 * sortCurvePoint restoring time order. Evaluation uses the easing formulas, straight lines, or
 * Util.bezier.
 */
using UnityEngine;
using System;

public class DataValue{
	//Div
	public const int DIV_FIX = 0;
	public const int DIV_POINT_MOVE = 1; //スプラインカーブの１，２番目の引数に対応,二点を移動
	public const int DIV_POINT_MOVE_3 = 2; //スプラインカーブの３番目までの引数に対応，三点を移動
	public const int DIV_ACCELERATE = 3; //スプラインカーブの３，４番目の引数に対応
	public const int DIV_LINEAR = 4;
	public const int DIV_SINCURVE = 5; //スプラインカーブの３，４，５番目の引数に対応
	public const int DIV_CURVEPOINT = 6; //曲線補間

	//イージングタイプ
	public const int EASE_IN_LV1 = 0;
	public const int EASE_IN_LV2 = 1;
	public const int EASE_IN_LV3 = 2;
	public const int EASE_IN_LV4 = 3;
	public const int EASE_IN_LV5 = 4;
	public const int EASE_IN_LV6 = 5;
	public const int EASE_IN_LV7 = 6;

	public const int EASE_OUT_LV1 = 7;
	public const int EASE_OUT_LV2 = 8;
	public const int EASE_OUT_LV3 = 9;
	public const int EASE_OUT_LV4 = 10;
	public const int EASE_OUT_LV5 = 11;
	public const int EASE_OUT_LV6 = 12;
	public const int EASE_OUT_LV7 = 13;

	public const int EASE_INOUT_LV1 = 14;
	public const int EASE_INOUT_LV2 = 15;
	public const int EASE_INOUT_LV3 = 16;
	public const int EASE_INOUT_LV4 = 17;
	public const int EASE_INOUT_LV5 = 18;
	public const int EASE_INOUT_LV6 = 19;
	public const int EASE_INOUT_LV7 = 20;
	
	/// <summary>
	/// The EASE_* ids and LINEAR are the mode values for two- and three-point moves;
	/// getPointMoveValue treats 0–6 as ease-in, 7–13 as ease-out and 14–20 as in-out, each group
	/// running sine, quadratic, circular, cubic, quartic, quintic and exponential in turn.
	/// </summary>
	public const int LINEAR = 21;

	/// <summary>
	/// 割合基準　現実の時間1f＝60frameに対して 1 * rate
	/// </summary>
	public float now; //現在のカーブポイント情報
	/// <summary>
	/// Chooses which branch getValue evaluates; each init method sets it to one DIV_* value.
	/// </summary>
	public int div;
	/// <summary>
	/// Number of filled point slots; curveData has five slots, so a sixth addCurvePoint would throw
	/// IndexOutOfRangeException.
	/// </summary>
	public int useCurvePoint;
	public int repeatPoint; //初期化時に-1で初期化される．

	//カーブポイントの情報
	public CurveData[] curveData = new CurveData[5];
	
	//fix
	public void initFix (float val) {
		// Only slot 0 is used, and getValue returns its realPos at every time.
		div = DIV_FIX;
		now = 0;
		curveData [0].pos = val;
		curveData [0].randVal = 0;
		curveData [0].realPos = val;
	}
	//ランダム加算
	public void initFix (float val, float rand) {
		div = DIV_FIX;
		now = 0;
		curveData [0].pos = val;
		curveData [0].randVal = rand;
		curveData [0].realPos = val;
	}
	//2点移動
	// div（0 ~ 21）
	public void initPointMove(float startVal, float endVal, float endTime, int div1){
		div = DIV_POINT_MOVE;
		now = 0;
		curveData [0].pos = startVal;
		curveData [0].randVal = 0;
		curveData [0].realPos = startVal;
		curveData [1].pos = endVal;
		curveData [1].randVal = 0;
		curveData [1].realPos = endVal;
		curveData [0].time = endTime;
		curveData [0].mode = div1;
	}
	/// <summary>
	/// Same as above but also stores randVal per point; getValue reads only realPos, which is set
	/// equal to pos here.
	/// </summary>
	public void initPointMove(float startVal, float startRand, float endVal, float endRand, float endTime, int div1){
		div = DIV_POINT_MOVE;
		now = 0;
		curveData [0].pos = startVal;
		curveData [0].randVal = startRand;
		curveData [0].realPos = startVal;
		curveData [1].pos = endVal;
		curveData [1].randVal = endRand;
		curveData [1].realPos = endVal;
		curveData [0].time = endTime;
		curveData [0].mode = div1;
	}
	//3点移動
	public void initPointMove3(float startVal, float middleVal, float endVal, float endTime1, int div1, float endTime2, int div2){
		div = DIV_POINT_MOVE_3;
		now = 0;
		curveData [0].pos = startVal;
		curveData [0].randVal = 0;
		curveData [0].realPos = startVal;
		curveData [1].pos = middleVal;
		curveData [1].randVal = 0;
		curveData [1].realPos = middleVal;
		curveData [2].pos = endVal;
		curveData [2].randVal = 0;
		curveData [2].realPos = endVal;
		curveData [0].time = endTime1;
		curveData [0].mode = div1;
		curveData [1].time = endTime2;
		curveData [1].mode = div2;
	}
	public void initPointMove3(float startVal, float startRand, float middleVal, float middleRand, float endVal, float endRand, float endTime1, int div1, float endTime2, int div2){
		div = DIV_POINT_MOVE_3;
		now = 0;
		curveData [0].pos = startVal;
		curveData [0].randVal = startRand;
		curveData [0].realPos = startVal;
		curveData [1].pos = middleVal;
		curveData [1].randVal = middleRand;
		curveData [1].realPos = middleVal;
		curveData [2].pos = endVal;
		curveData [2].randVal = endRand;
		curveData [2].realPos = endVal;
		curveData [0].time = endTime1;
		curveData [0].mode = div1;
		curveData [1].time = endTime2;
		curveData [1].mode = div2;
	}
	//加速する
	//A=0 の時は一定の速度で動く
	//Aの値を少し増やすと指数関数みたいに動く
	//limitAより大きくならない
	public void initAccelerate(float startVal, float speed , float a , float limitA){
		div = DIV_ACCELERATE;
		now = 0;
		curveData [0].pos = startVal;
		curveData [0].randVal = 0;
		curveData [0].realPos = startVal;
		curveData [0].time = speed;
		curveData [0].splineRot = a;
		curveData [0].splinePow = limitA;
	}
	public void initAccelerate(float startVal, float rand, float speed , float a , float limitA){
		div = DIV_ACCELERATE;
		now = 0;
		curveData [0].pos = startVal;
		curveData [0].randVal = rand;
		curveData [0].realPos = startVal;
		curveData [0].time = speed;
		curveData [0].splineRot = a;
		curveData [0].splinePow = limitA;
	}
	
	//加速度0の直線移動，timeが0以下なら止まらない
	public void initLinear(float startVal, float speed , float time){
		div = DIV_LINEAR;
		now = 0;
		curveData [0].pos = startVal;//開始値
		curveData [0].randVal = 0;
		curveData [0].realPos = startVal;
		curveData [0].time = time;//直線時間
		curveData [0].splinePow = speed;//速度
	}
	public void initLinear(float startVal, float rand, float speed , float time){
		div = DIV_LINEAR;
		now = 0;
		curveData [0].pos = startVal;//開始値
		curveData [0].randVal = rand;
		curveData [0].realPos = startVal;
		curveData [0].time = time;//直線時間
		curveData [0].splinePow = speed;//速度
	}
	//サインカーブの開始位置(1.0〜時間)，サインカーブの開始角度(0.度)，サインカーブの波長(1.周期)
	public void initSinCurve(float startVal, float endVal, float startD, float waveLen){
		div = DIV_SINCURVE;
		now = 0;
		curveData [0].pos = startVal;
		curveData [0].randVal = 0;
		curveData [0].realPos = startVal;
		curveData [1].pos = endVal;
		curveData [1].randVal = 0;
		curveData [1].realPos = endVal;
		curveData [0].splineRot = startD;
		curveData [0].splinePow = waveLen;
	}
	public void initSinCurve(float startVal, float startRand, float endVal, float endRand, float startD, float waveLen){
		div = DIV_SINCURVE;
		now = 0;
		curveData [0].pos = startVal;
		curveData [0].randVal = startRand;
		curveData [0].realPos = startVal;
		curveData [1].pos = endVal;
		curveData [1].randVal = endRand;
		curveData [1].realPos = endVal;
		curveData [0].splineRot = startD;
		curveData [0].splinePow = waveLen;
	}
	//曲線補間
	public void initCurvePoint(){
		div = DIV_CURVEPOINT;
		now = 0;
		useCurvePoint = 0;
		repeatPoint = -1;
	}
	//カーブ補間
	///<summary>
	///曲線補間 
	///time:時間
	///pos:座標
	///randVal:ランダム値
	///mode:補間方法
	///
	/// </summary>
	public void addCurvePoint(float time, float pos, float randVal, int mode ,float splineRot, float splinePow){
		curveData [useCurvePoint].time = time;
		curveData [useCurvePoint].pos = pos;
		curveData [useCurvePoint].randVal = randVal;
		curveData [useCurvePoint].realPos = pos;
		curveData [useCurvePoint].mode = mode;
		curveData [useCurvePoint].splineRot = splineRot;
		curveData [useCurvePoint].splinePow = splinePow;
		useCurvePoint++;
	}
	/// <summary>
	/// Gives the unused tail and the chosen slot float.MaxValue times, so the sort pushes them to
	/// the end and the remaining points stay in time order; index must be below useCurvePoint.
	/// </summary>
	public void removePoint(int index){
		for (int i = useCurvePoint; i < curveData.Length; i++) {
			curveData [i].time = float.MaxValue;
		}
		curveData [index].time = float.MaxValue;
		useCurvePoint--;
		System.Array.Sort (curveData, (CurveData x, CurveData y) => x.time.CompareTo (y.time));
	}
	/// <summary>
	/// Unused slots get float.MaxValue times so they sort after every real point; only time is
	/// compared, and Array.Sort is unstable, so points with equal times may swap.
	/// </summary>
	public void sortCurvePoint(){
		for (int i = useCurvePoint; i < curveData.Length; i++) {
			curveData [i].time = float.MaxValue;
		}
		System.Array.Sort (curveData, (CurveData x, CurveData y) => x.time.CompareTo (y.time));
	}

	
	///<summary>
	///現在時刻での値を返し，時刻を1進める
	///</summary>
	public float getValue () {
		// The first call returns the value at time 0, the next at 1, and so on, because the init
		// methods reset now to 0.
		float ret = getValue (now);
		now++;
		return ret;
	}
	///<summary>
	///time時点での値を返す
	///</summary>
	public float getValue (float time) {
		float value = 0;
		//0.00 : DIV_FIX
		if(div == DIV_FIX){
			value = curveData[0].realPos; 
		//1.00 : DIV_POINT_MOVE
		}else if(div == DIV_POINT_MOVE){
			// Past the duration the end value is returned directly, so the easing formulas only
			// ever see t up to 1.
			if(time > curveData[0].time){
				value = curveData[1].realPos;
			}else{
				value = getPointMoveValue(curveData[0].realPos, curveData[1].realPos, curveData[0].time, time , curveData[0].mode);
			}
		//2.00 : DIV_POINT_MOVE_3
		}else if(div == DIV_POINT_MOVE_3){
			// Beyond both durations the value holds at the end; inside the second segment, time is
			// shifted back by the first duration, so durations 30 and 20 at time 40 evaluate the
			// second segment at 10 of 20.
			if(time > curveData[0].time + curveData[1].time){
				value = curveData[2].realPos;
			}else if (time > curveData[0].time){
				value = getPointMoveValue(curveData[1].realPos, curveData[2].realPos, curveData[1].time, time - curveData[0].time, curveData[1].mode);
			}else {
				value = getPointMoveValue(curveData[0].realPos, curveData[1].realPos, curveData[0].time, time , curveData[0].mode);
			}
		//3.00 : DIV_ACCELERATE	
		}else if(div == DIV_ACCELERATE){
			//初期値 + (速度 * 時間) + (0.5 * 加速値A * 時間^2)
			value = curveData[0].realPos + curveData[0].time * time + 0.5f* curveData[0].splineRot * time * time;
			// If the limit lies above the start the value is capped from above, otherwise from
			// below, so a downward acceleration stops at a lower limit.
			if(curveData[0].splinePow > curveData[0].realPos){
				if(curveData[0].splinePow < value){
					value = curveData[0].splinePow;
				}
			}else{
				if(curveData[0].splinePow > value){
					value = curveData[0].splinePow;
				}
			}
		//4.00 : DIV_LINEAR
		}else if(div == DIV_LINEAR){
			// A duration of zero or less never stops; otherwise the value freezes at start + speed
			// × duration once time reaches the duration.
			if(curveData[0].time <= 0 || curveData[0].time > time){
				value = curveData[0].realPos + curveData[0].splinePow * time;
			}else{
				value = curveData[0].realPos + curveData[0].splinePow * curveData[0].time;
			}
		//5.00 : DIV_SINCURVE
		}else if(div == DIV_SINCURVE){
			float start = curveData[0].realPos;
			float end = curveData[1].realPos;
			// half is signed, so an endVal below startVal simply mirrors the wave.
			float half = (end - start) / 2;
			value = (float)(start + half + half * Math.Sin (MathHelper.ToRadians(curveData [0].splineRot + time * 360 / curveData [0].splinePow)));
		//6.00 : DIV_CURVEPOINT	
		}else if(div == DIV_CURVEPOINT){	
				//時間に"対応"する値に切り替え（どの値にも属さない）
			bool error = false;
			// Scans from the last used point backward for the latest point whose time is at or
			// before the requested time; that point's mode decides how the value reaches the next
			// point.
			for(int i = useCurvePoint-1; i >= 0; i--){
				if(curveData[i].time <= time){
					if(curveData[i].mode == DIV_FIX){
						value = curveData[i].realPos;
					}else if(curveData[i].mode == CurveData.LINEAR){
						// The last point has no successor, so it holds its own value from its time
						// onward.
						if(i + 1 == useCurvePoint) {
							value = curveData[i].realPos;	
						}else {		
							// Slope to the next point; points (10, 0) and (20, 5) give 0.5, so
							// time 14 yields 2.
							float a2 = (curveData[i+1].realPos - curveData[i].realPos) / (curveData[i + 1].time - curveData[i].time);
							value = (float)(a2 * (time - curveData[i].time) + curveData[i].realPos);
						}
					}else if(curveData[i].mode == CurveData.SPLINE){
						if(i + 1 == useCurvePoint) {
							value = curveData[i].realPos;	
						}else {
							Vector2 c1;
							// Handles come from splinePow as length and splineRot as angle, and
							// the sign patterns differ, so with the same angle and length the next
							// point's incoming handle is the exact negation of this point's
							// outgoing one; it is zero when the next point is not a spline point.
							if(curveData[i+1].mode == CurveData.SPLINE){
								c1 = new Vector2((float)(curveData[i + 1].splinePow * Math.Cos(MathHelper.ToRadians(curveData[i + 1].splineRot + 180))),
									(float)(curveData[i + 1].splinePow * Math.Sin(MathHelper.ToRadians(curveData[i + 1].splineRot))));
							}else{
								c1 = new Vector2(0,0);
							}
							// The handles are passed relative to their points, the parameter is
							// the elapsed fraction of this segment, and the curve's y at that
							// parameter becomes the value.
							value = Util.bezier(
								new Vector2(curveData[i].time, curveData[i].realPos),
								new Vector2((float)(curveData[i].splinePow * Math.Cos(MathHelper.ToRadians(curveData[i].splineRot))),
									(float)(curveData[i].splinePow * Math.Sin(MathHelper.ToRadians(curveData[i].splineRot+ 180)))),
								new Vector2(curveData[i + 1].time, curveData[i + 1].realPos),c1, 
								(time - curveData[i].time) / (curveData[i + 1].time - curveData[i].time)).y;
						}
					}
					// Records that a point at or before the time has set the value.
					error = true;
					break;
				}
			}
			// Before the first point's time the first point's value holds; with no points the
			// value stays 0.
			if(!error && useCurvePoint != 0){
				value = curveData[0].realPos;
			}
		}
		return value;
		
	}
	
	///<summary>
	///start~endまで移動した際のnowtime時点での値を返す
	///</summary>
	private float getPointMoveValue(float start, float end, float time, float nowTime, int moveDiv){
		// LINEAR (21) interpolates directly, without normalizing t.
		if (moveDiv == LINEAR) {
			return ((end - start) / time) * nowTime + start;
		}
		float t = nowTime / time;
		float b = start;
		float c = end - start;
		float d = 1;
		if(moveDiv == EASE_IN_LV1){
			return (float)(-c * Math.Cos(t/d * (Math.PI/2)) + c + b);;	
		}else if(moveDiv == EASE_IN_LV2){
			t /= d;
			return c*t*t + b;
		}else if(moveDiv == EASE_IN_LV3){
			t /= d;
			return (float)(-c * (Math.Sqrt(1 - t*t) - 1) + b);
		}else if(moveDiv == EASE_IN_LV4){
			t /= d;
			return c*t*t*t + b;
		}else if(moveDiv == EASE_IN_LV5){
			t /= d;
			return  c*t*t*t*t + b;
		}else if(moveDiv == EASE_IN_LV6){
			t /= d;
			return  c*t*t*t*t*t + b;
		}else if(moveDiv == EASE_IN_LV7){
			// The exponential forms miss their ends slightly: at t = 0 this gives start + c/1024.
			return (float)(c * Math.Pow( 2, 10 * (t/d - 1) ) + b) ;
		}
	else if(moveDiv == EASE_OUT_LV1){
		return (float)(c * Math.Sin(t/d * (Math.PI/2)) + b);
	}else if(moveDiv == EASE_OUT_LV2){
		t /= d;
		return -c * t*(t - 2) + b;
	}else if(moveDiv == EASE_OUT_LV3){
		t /= d;
		t--;
		return (float)(c * Math.Sqrt(1 - t*t) + b);
	}else if(moveDiv == EASE_OUT_LV4){
		t /= d;
		t--;
		return c*(t*t*t + 1) + b;
	}else if(moveDiv == EASE_OUT_LV5){
		t /= d;
		t--;
		return -c * (t*t*t*t - 1) + b;
	}else if(moveDiv == EASE_OUT_LV6){
		t /= d;
		t--;
		return c*(t*t*t*t*t + 1) + b;
	}else if(moveDiv == EASE_OUT_LV7){
		// At t = 1 this gives end − c/1024 rather than end.
		return (float)(c * (-Math.Pow(2, -10 * t/d ) + 1) + b);
	}
	else if(moveDiv == EASE_INOUT_LV1){
		return (float)(-c/2 * (Math.Cos(Math.PI*t/d) - 1) + b);
	}else if(moveDiv == EASE_INOUT_LV2){
		// The in-out forms rescale t to the range 0 to 2: the first half eases in over half the
		// change, and the second half eases out from the midpoint.
		t /= d/2;
		if (t < 1) {
			return c/2*t*t + b;
		}
		t--;
		return -c/2 * (t*(t-2) - 1) + b;
	}else if(moveDiv == EASE_INOUT_LV3){
		t /= d/2;
		if (t < 1) {
			return (float)(-c/2 * (Math.Sqrt(1 - t*t) - 1) + b);
		}
		t -= 2;
		return (float)(c/2 * (Math.Sqrt(1 - t*t) + 1) + b);
	}else if(moveDiv == EASE_INOUT_LV4){
		t /= d/2;
		if (t < 1) {
			return c/2*t*t*t + b;
		}
		t -= 2;
		return c/2*(t*t*t + 2) + b;
	}else if(moveDiv == EASE_INOUT_LV5){
		t /= d/2;
		if (t < 1) {
			return c/2*t*t*t*t + b;
		}
		t -= 2;
		return -c/2 * (t*t*t*t - 2) + b;
	}else if(moveDiv == EASE_INOUT_LV6){
		t /= d/2;
		if (t < 1) {
			return c/2*t*t*t*t*t + b;
		}
		t -= 2;
		return c/2*(t*t*t*t*t + 2) + b;
	}else if(moveDiv == EASE_INOUT_LV7){
		t /= d / 2;
		if (t < 1) {
			return (float)(c / 2 * Math.Pow(2, 10 * (t - 1)) + b);
		}
		t--;
		return (float)(c / 2 * (-Math.Pow(2, -10 * t) + 2) + b);
	}		
		else{
			return 0;
		}
	}
}
/// <summary>
/// Has the same fields as CurveData; copy writes this instance's values into the given target.
/// </summary>
public class CurvePoint{
	public const int FIX = 0;
	public const int LINEAR = 1;
	public const int SPLINE = 2;
	public float time;
	public float pos;
	public int mode;
	public float randVal;
	public float realPos;
	public float splineRot; //pointのみ使う
	public float splinePow;

	public void copy(CurvePoint c){
		c.time = time;
		c.pos = pos;
		c.mode = mode;
		c.randVal = randVal;
		c.realPos = realPos;
		c.splineRot = splineRot; //pointのみ使う
		c.splinePow = splinePow;
	}
}
/// <summary>
/// Being a struct, each curveData slot is stored by value, so the init methods write fields in
/// place and sorting moves whole entries. FIX, LINEAR and SPLINE are the modes the point-list
/// branch tests.
/// </summary>
public struct CurveData{
	public const int FIX = 0;
	public const int LINEAR = 1;
	public const int SPLINE = 2;
	public float time;
	public float pos;
	public int mode;
	public float randVal;
	public float realPos;
	public float splineRot; //pointのみ使う
	public float splinePow;
}
public static class MathHelper
{
	/// <summary>
	/// Converts degrees to radians as a float, so 180 gives π.
	/// </summary>
	public static float ToRadians(float degrees)
	{
		return (float)(degrees * (Math.PI / 180));
	}
}
