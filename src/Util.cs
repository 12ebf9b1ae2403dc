/*
 * Evaluates a cubic Bézier whose handles t1 and t2 are given relative to p1 and p2; u = 0 returns
 * p1 and u = 1 returns p2.
 */
using System.Collections.Generic; // Required for Lists
using UnityEngine;
public class Util  {
	/// <summary>
	/// 前座標、次のベクトル
	/// </summary>
	public static Vector2 bezier(Vector2 p1, Vector2 t1, Vector2 p2, Vector2 t2, float u) {
		//離れた点として渡して良いはずだった・・・
		t1 += p1;
		t2 += p2;
		float s0 = (1 - u) * (1 - u) * (1 - u);
		float s1 = 3 * u * (1 - u) * (1 - u);
		float s2 = 3 * u * u * (1 - u);
		float s3 = u * u * u;
		Vector2 p;
		p.x = p1.x * s0 + t1.x * s1 + t2.x * s2 + p2.x * s3 ;
		p.y = p1.y * s0 + t1.y * s1 + t2.y * s2 + p2.y * s3 ;
		return p;
	}	//end
}
