/*
 * Scatters scenery around its own object once, at start. It first builds a ROW×COL grid of slots
 * for each side, with the right side at positive z and the left side mirrored to negative z. It
 * then spawns tree pairs, stones and possibly houses. Each spawn takes a random free slot and
 * removes it, so no two objects share a slot on one side. Objects are parented here and placed in
 * local space.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class TreeSpawner : MonoBehaviour {
	public Transform treePrefab;
	public Transform stonePrefab;
	public Transform housePrefab;

	public int houseProb = 100;
	
	public int ROW = 4;

	public int COL = 4;

	public int minXSpan = 5;
	public int minYSpan = 5;
	
	public int minTreeCount = 8;
	public int maxTreeCount = 25;

	public int minStoneCount = 1;
	public int maxStoneCount = 1;

	int _count = 0;

	Transform _trans;

	private Vector2 _xOffset = new Vector2 (-7, 7);

	private Vector2 _yOffset = new Vector2 (13, 80);

	private List<Vector3> _rightPositionTable = new List<Vector3>();
	
	private List<Vector3> _leftPositionTable = new List<Vector3>();

	void Start () {
		
		// Example with ROW=4 and COL=4: i=5 gives x = -7 + 3.5*1 = -3.5 and z = 13 + 12.5*1 =
		// 25.5, so the right slot is (-3.5, 0.65, 25.5) and the left slot is (-3.5, 0.65, -25.5).
		for (int i = 0, cnt = ROW * COL; i < cnt; i++) {
			
			float x = this._xOffset.x + 14f / ROW * (i / COL);
			float z = this._yOffset.x + 50f / COL * (i % COL);

			this._rightPositionTable.Add (new Vector3 (x, 0.65f, z));

			this._leftPositionTable.Add (new Vector3 (x, 0.65f, -z));
		}

		// The integer Random.Range excludes its maximum, so this picks 8 to 24 with the defaults.
		int treeCount = UnityEngine.Random.Range (minTreeCount, maxTreeCount);

		GameObject[] pairObjArray = new GameObject[treeCount * 2];

		for (int i = 0; i < treeCount; i++) {

			// Each iteration places a mirrored pair only on a coin flip. Skipped iterations leave
			// null entries in pairObjArray.
			if (UnityEngine.Random.Range (0, 2) == 1) {

				pairObjArray [i * 2] = Spawn (true, this.treePrefab, 0.65f);

				pairObjArray [i * 2 + 1] = Spawn (false, this.treePrefab, 0.65f);
			}
		}

		int stoneCount = UnityEngine.Random.Range (minStoneCount, maxStoneCount);

		for (int i = 0; i < stoneCount; i++) {

			if (UnityEngine.Random.Range (0, 2) == 1) {

				Spawn (true, this.stonePrefab, 0f);

				Spawn (false, this.stonePrefab, 0f);

			}

		}

		if (housePrefab != null) {

			// Chance out of 10000. The default houseProb of 100 matches 101 of the values 0 to
			// 9999, which is about 1%. Each side rolls on its own.
			if (UnityEngine.Random.Range(0, 10000) <= this.houseProb){
				Spawn (true, this.housePrefab, 0f);
			}

			if (UnityEngine.Random.Range(0, 10000) <= this.houseProb){
				Spawn (false, this.housePrefab, 0f);
				
			}
		}
		
	}
	
	void Update (){
		
	}

	GameObject Spawn(bool isRight, Transform prefab, float y){

		Vector3 nextPostion = isRight ? this.RandomRightPosition (y) : this.RandomLeftPosition (y);

		// Once a side has run out of slots, nothing is instantiated and null is returned.
		if ((isRight ? this._rightPositionTable.Count : this._leftPositionTable.Count) == 0) {
			return null;
		}

		Transform trans = Instantiate (prefab);

		trans.parent = this.transform;

		int randIndex = UnityEngine.Random.Range (0, isRight ? this._rightPositionTable.Count : this._leftPositionTable.Count);

		Vector3 targetPosition = isRight ? this._rightPositionTable [randIndex] : this._leftPositionTable [randIndex];

		// The y argument overrides the slot's 0.65, so stones and houses sit at 0.
		trans.localPosition = new Vector3 (

			targetPosition.x,
				
			y,

			targetPosition.z
			
		);

		// The used slot is removed so that later spawns on this side cannot land on it.
		if (isRight) {
			this._rightPositionTable.RemoveAt (randIndex);
		} else {

			this._leftPositionTable.RemoveAt (randIndex);
		}



		return trans.gameObject;
	}


	Vector3 RandomRightPosition(float y){
		float x = UnityEngine.Random.Range (this._xOffset.x, this._xOffset.y);

		float z = UnityEngine.Random.Range (this._yOffset.x, this._yOffset.y);

		return new Vector3 (x, y , z);
	}

	Vector3 RandomLeftPosition(float y){
		float x = UnityEngine.Random.Range (this._xOffset.x, this._xOffset.y);

		float z = UnityEngine.Random.Range (-this._yOffset.y, -this._yOffset.x);
		
		return new Vector3 (x, y , z);
	}
}
