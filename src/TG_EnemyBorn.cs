/*
 * Holds spawn round settings edited in the Inspector: each round has one spawn entry with an enemy
 * prefab and its delay, a delay per wave and a maximum enemy count.
 */
using UnityEngine;

public class TG_EnemyBorn : MonoBehaviour {

    public RoundInfo[] SpawnRounds;

    [System.Serializable]
    public  class RoundInfo
    {
        [System.Serializable]
        public class SpawnInfo
        {
            public GameObject enemy;
            public float oneWellendelayTime;
        }

        public SpawnInfo Spawns;
        public float eachWellenDelyTime;
        public int MaxEnemyNum;
    }

	void Start () {
	
	}
	
	void Update () {
	
	}
}
