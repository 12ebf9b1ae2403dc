/*
 * Builds a stage's blocks from the text resource "stage" plus the current stage number: one line
 * per row, one character per column. Each block character instantiates the same prefab with its
 * own material, and for most kinds a life and shot pattern on its BlockController. Breakable
 * blocks are counted into CoreController.stageBlockCount, which BlockController lowers to detect a
 * clear.
 */
using UnityEngine;
using System.IO;

public class BlockFactory : MonoBehaviour {

	/// <summary>
	/// Column 0 of row 0 sits at (START_POS_X, START_POS_Z); columns step toward -x by BLOCK_W,
	/// rows toward +z by BLOCK_H.
	/// </summary>
	public const float START_POS_X = 11.317528f;
	public const float START_POS_Z = 1.779438f;
	
	public const float BLOCK_W = 1.6199995f;
	public const float BLOCK_H = 1.7f;

	// ブロックのプレハブ
	public GameObject[] prefab;
	public Material[] materials;

	// Use this for initialization
	void Start () {
		// vSyncを無効に
		QualitySettings.vSyncCount = 0;
		// FrameRateを60に
		Application.targetFrameRate = 60;

		// The count is static and would otherwise carry over from the previous scene.
		CoreController.stageBlockCount = 0;

		// スポーン元オブジェクト
		float x;
		float z;
		// 現在生産インデックス
		int sx;
		int sz = 0;

		// ステージ読み込み
		StringReader sr = new StringReader((Resources.Load("stage"+CoreController.stage) as TextAsset).text);
		while(sr.Peek() > -1) {
			sx = 0;

			var line = sr.ReadLine();
			var cAry = line.ToCharArray();
			bool skip = false;
			foreach(var c in cAry) {
				// The character after a block is skipped but still advances sx, so a block takes
				// two columns while '0' takes one. In "0g" the block is at sx 1, x ≈ 11.32 - 1.62
				// = 9.70; in "g0g" the second block is at sx 2.
				if(skip) {
					skip = false;
					sx++;
					continue;
				}
				// 空白スキップ
				if(c == '0') {
					sx ++;
				}
				// ブロック
				else {
					GameObject tmp = null;
					// 緑
					if(c == 'g') {
						tmp = Instantiate(prefab[0]);
						tmp.GetComponent<Renderer>().material = materials[0];
						CoreController.stageBlockCount ++;
					}
					// 水色
					else if(c == 'b') {
						tmp = Instantiate(prefab[0]);
						tmp.GetComponent<Renderer>().material = materials[1];
						CoreController.stageBlockCount ++;
					}
					// 黄色
					else if(c == 'y') {
						tmp = Instantiate(prefab[0]);
						tmp.GetComponent<Renderer>().material = materials[2];
						CoreController.stageBlockCount ++;
					}
					// iron(壊れない、硬さ最大)
					else if( c == '2') {
						tmp = Instantiate(prefab[0]);
						tmp.GetComponent<Renderer>().material = materials[3];
						BlockController bc = tmp.GetComponent<BlockController>();
						// Life 3 breaks on the third hit and then scores as a 500-base block.
						bc.setBlockLife(3);
						CoreController.stageBlockCount ++;
					}
					// nodata(邪魔、壊れない、ボールを飛ばせない)
					else if (c == '3') {
						// Left out of stageBlockCount: with life -1 it never breaks, so counting
						// it would keep the stage from clearing.
						tmp = Instantiate(prefab[0]);
						tmp.GetComponent<Renderer>().material = materials[4];
						BlockController bc = tmp.GetComponent<BlockController>();
						bc.setBlockLife(-1);
					}
					// purple(弾丸1)
					else if( c == '4') {
						tmp = Instantiate(prefab[0]);
						tmp.GetComponent<Renderer>().material = materials[5];
						BlockController bc = tmp.GetComponent<BlockController>();
						bc.setBlockLife(1);
						bc.SetBullet(1);
						CoreController.stageBlockCount ++;
					}
					// blue(弾丸2)
					else if( c == '5') {
						tmp = Instantiate(prefab[0]);
						tmp.GetComponent<Renderer>().material = materials[6];
						BlockController bc = tmp.GetComponent<BlockController>();
						bc.setBlockLife(5);
						bc.SetBullet(2);
						CoreController.stageBlockCount ++;
					}
					// orange(弾丸3)
					else if( c == '6') {
						tmp = Instantiate(prefab[0]);
						tmp.GetComponent<Renderer>().material = materials[7];
						BlockController bc = tmp.GetComponent<BlockController>();
						bc.setBlockLife(1);
						bc.SetBullet(3);
						CoreController.stageBlockCount ++;
					}
					// red(弾丸4)
					else if( c == '7') {
						tmp = Instantiate(prefab[0]);
						tmp.GetComponent<Renderer>().material = materials[8];
						BlockController bc = tmp.GetComponent<BlockController>();
						bc.setBlockLife(2);
						bc.SetBullet(4);
						CoreController.stageBlockCount ++;
					}
					// nilde(弾丸5)
					else if( c == '8') {
						tmp = Instantiate(prefab[0]);
						tmp.GetComponent<Renderer>().material = materials[9];
						BlockController bc = tmp.GetComponent<BlockController>();
						bc.setBlockLife(3);
						bc.SetBullet(5);
						CoreController.stageBlockCount ++;
					}

					// 座標決める
					x = START_POS_X - (BLOCK_W * sx);
					// Row 0 sits at z ≈ 1.78, row 1 at ≈ 3.48.
					z = START_POS_Z + (BLOCK_H * sz);
					tmp.transform.position = new Vector3(x, 0, z);
					tmp.transform.parent = this.transform;
					skip = true;
					sx ++;
				}
			}

			// Every line, blank ones included, advances to the next row.
			sz ++;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
