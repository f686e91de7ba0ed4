/*
 * Moves one walker rightward across the escort view; past x 665 it respawns at x -805 at a random
 * height. It then waits a random time and walks again at a new random speed. A positive bornTime
 * sends it straight through ReBorn, which replaces the given position and speed.
 */
using UnityEngine;

public class EscortPersonl : MonoBehaviour {

	float speed;
	float hideTime;

	bool isMoveing;

	int PersonNum; 

	public void init(Vector2 bornPos,float moveSpeed,float bornTime,int num){

		speed = moveSpeed;
		PersonNum = num;
		hideTime = bornTime;
		this.transform.localPosition = bornPos;
		if (bornTime <= 0) {
			isMoveing = true;
		} else {
			ReBorn ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isMoveing) {
			// Speed is per frame at 60 fps; 0.02 moves 1.2 units a second.
			this.transform.Translate (Vector2.right * speed * Time.deltaTime * 60);
		}
		
		if(this.transform.localPosition.x > 665){
			ReBorn();
		}

		if(!isMoveing){
			hideTime -= Time.deltaTime;
			if(hideTime <= 0){
				isMoveing = true;
			}
		}
	}

	void ReBorn(){
		// The wait runs from 1 up to PersonNum*2.5 seconds; with 4 walkers, up to 10.
		hideTime = UnityEngine.Random.Range(1f, PersonNum*2.5f);
		speed = UnityEngine.Random.Range(0.01f, 0.04f);
		this.transform.localPosition = new Vector2(-805f,UnityEngine.Random.Range(-202, 105));
		isMoveing = false;
	}
}
