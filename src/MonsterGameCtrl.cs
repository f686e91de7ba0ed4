/*
 * Controls a monster arena minigame through a static instance, which other scripts use for the
 * screen size and shared assets. Awake subscribes to the joystick and reads the window size. The
 * start button calls StartGame, which spawns the player, raises the level counter, fills the HP
 * slider and spawns props every 10 seconds. While the game runs and no boss is active, Update
 * spawns enemies on a shrinking interval, and startAddEnemy picks each enemy's type from a running
 * count. GameOver turns the same button into an exit that uploads the score and then destroys this
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
public class MonsterGameCtrl : MonoBehaviour
{
	public GameObject[] needEff;
	public GameObject bgPrefab;
	public Transform bgLayer;
	public Transform bgEffLayer;
	public Transform gameLayer;
	public Transform bulletLayer;
	ScoreManager scoreManager;

	public int row = 15;
	public int col = 27;
	public static MonsterGameCtrl instance;
	public GameObject playerPre;
	public GameObject propPre;
	MonPlayerMove m_playerMove;
	public Text socreText;
	public Image headImg;
	public Slider plSlider;
	public Text bloodText;
	public Text levelTxt;
	public Text shootText;
	public Text fangHuText;
	public GameObject shootHitShootEff;
	//privates
	bool GameRunning;
	private bool canChangeDir;
	private float addEnemyInteval = 3f;
	/// <summary>
	/// Starts above the 3-second interval so the first enemy appears on the first running frame.
	/// </summary>
	private float addEnemyTimeCounter = 5;
	//public
	public Vector2 ScreenInfo;
	Vector2 touchPos = Vector2.zero;
	MEat_JoyStick js;
	AudioManager audioManager;
	[HideInInspector]
	public OtherGameManager otherGameManager;
	void Awake ()
	{
		instance = this;
		scoreManager = new ScoreManager ();
		headImg.overrideSprite = AssetManager.instance.LoadAssetImg ("MonsterHead" +AppGlobal.UM.HeadId,AppGlobal.UM.HeadId);
		js = GameObject.FindObjectOfType<MEat_JoyStick> ();
		js.OnJoyStickTouchMove += OnJoyStickMove;
		ScreenInfo = GameObject.Find ("Window").GetComponent<RectTransform> ().sizeDelta;
		audioManager = GameObject.Find ("AudioManager").GetComponent<AudioManager> ();
	}

	public Button startAndExitBtn;
	public GameObject startUI;

	void Update ()
	{
		if (GameRunning && !isInboss) {
			addEnemyTimeCounter += Time.deltaTime;
			if (addEnemyTimeCounter >= addEnemyInteval) {
				addEnemy ();
				addEnemyTimeCounter = 0;
				// The interval shrinks by half a second per level: level 1 gives 4 s, level 3
				// gives 3 s, and level 7 and above are clamped to 1 s.
				addEnemyInteval = 4 - (bossTimes - 1) * 0.5f;
				if (addEnemyInteval <= 1) {
					addEnemyInteval = 1;
				}
			}
		}
	}

	/// <summary>
	/// On mobile, a swipe picks a direction by its dominant axis; on other platforms, the keyboard
	/// axes go through the joystick handler.
	/// </summary>
	void touch ()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			//手机 
			if (Input.touchCount >= 1) {
				if (Input.GetTouch (0).phase == TouchPhase.Began) {	//触摸一开始
					touchPos = Input.GetTouch (0).position;
					canChangeDir = true;
				}
				if (Input.GetTouch (0).phase == TouchPhase.Moved) {		//正在移动
					var pos = Input.GetTouch (0).position;
					// canChangeDir is cleared when the touch ends, so a later Moved phase is
					// ignored until a new Began.
					if (Vector2.Distance (touchPos, pos) >= 0.05F && canChangeDir) {
						
						var deltaX = Mathf.Abs (pos.x - touchPos.x);
						var deltaY = Mathf.Abs (pos.y - touchPos.y);
						if (deltaX >= deltaY) {
							if (pos.x >= touchPos.x) {
								m_playerMove.SetDir (MonDir.Right);
							} else {
								m_playerMove.SetDir (MonDir.Left);
							}
						} else {
							if (pos.y >= touchPos.y) {
								m_playerMove.SetDir (MonDir.Up);
							} else {
								m_playerMove.SetDir (MonDir.Down);
							}
						}
						touchPos = pos;
					}
				}
				if (Input.GetTouch (0).phase == TouchPhase.Ended) {
					canChangeDir = false;
				}
			}
		} else {
			var y = Input.GetAxis ("Vertical");
			var x = Input.GetAxis ("Horizontal");
			var v2 = new Vector2 (x, y);
			OnJoyStickMove(v2);
		}
	}

	public void playOpenAudio ()
	{
		AppGlobal.UM.playAudio (audioManager.b_OPEN, false);
	}

	void OnJoyStickMove (Vector2 vec)
	{
		// Tiny stick input is ignored so the last direction is kept. The player stays in Walk, and
		// a dead player is never revived here.
		if (vec.magnitude <= 0.01f) {
			return;
		}
		if(m_playerMove.m_state!=MMoveState.Dead){
			m_playerMove.SetDir (getStateByVec (vec));
			m_playerMove.m_state = MMoveState.Walk;
		}
	}

	void OnJoyStickEnd ()
	{
	}

	void OnEnable ()
	{
		StartCoroutine (loadImg ());
	}
	public void AddScore (string score)
	{
		scoreManager.addScore (score);
		socreText.text = scoreManager.getScore ();
	}

	public List<Image> freeImgs = new List<Image> ();

	/// <summary>
	/// Pre-creates 11 hidden copies of rainBowImg (i runs 0 through 10) under the effect layer for
	/// getFreeImg.
	/// </summary>
	IEnumerator loadImg ()
	{
		for(int i=0;i<=10;i++){
			GameObject obj = (GameObject)GameObject.Instantiate (rainBowImg.gameObject);
			obj.transform.SetParent (bgEffLayer, false);
			var image_img = obj.GetComponent<Image> ();
			freeImgs.Add (image_img);
			obj.SetActive (false);
		}
		yield return new  WaitForEndOfFrame ();
	}

	void OnDisable ()
	{
		// Only images still waiting in the pool are destroyed here; ones already handed out are no
		// longer in the list.
		foreach (var item in freeImgs) {
			GameObject.Destroy (item.gameObject);
		}
		freeImgs.Clear ();
	}

	public Image getFreeImg ()
	{
		// Takes the oldest pooled image and activates it. An empty pool falls back to a fresh
		// instance.
		if (freeImgs.Count > 0) {
			var retImg = freeImgs [0];
			freeImgs [0].gameObject.SetActive (true);
			freeImgs.RemoveAt (0);
			return retImg;
		} else {
			var obj = (GameObject)GameObject.Instantiate (rainBowImg.gameObject);
			obj.transform.SetParent (bgEffLayer, false);
			obj.SetActive (true);
			var image_img = obj.GetComponent<Image> ();
			return image_img;
		}

	}

	void initMap ()
	{
		for (int r = 0; r < row; r++) {

			for (int c = 0; c < col; c++) {
				// Places a background tile on every fourth row and column. The defaults of 15 by
				// 27 give rows 0, 4, 8, 12 and columns 0 to 24, which is 28 tiles.
				if(r%4==0 && c%4 == 0){
					initMapAtRowAndCol (r,c);
				}
			}
		}
	}

	void initMapAtRowAndCol (int r, int c)
	{
		GameObject gameObject = GameObject.Instantiate (bgPrefab);
		gameObject.transform.SetParent (bgLayer, false);
		gameObject.transform.localPosition = getLocalPosByRowAndCol (r, c);

	}

	public static Vector3 getLocalPosByRowAndCol (int row, int col)
	{
		// Grid cells are 50 units, with row 0 at the top of a 750-high area and positions at cell
		// centres. For example, row 3, column 13 gives (675, 575).
		return new Vector3 (50 * col +25, 750 -  (1+row) * 50+25, 0);
	}

	void Start ()
	{


		startAndExitBtn.onClick.AddListener (() => {
			StartGame();
			playOpenAudio();
		});

	}

	public List<MEnemyCtrl> enemys = new List<MEnemyCtrl> ();

	public string inToGameType = "1";

	public void StartGame ()
	{ 
		// The start handler is removed so that, after GameOver adds the exit handler, a click does
		// not restart the game too.
		startAndExitBtn.onClick.RemoveAllListeners ();

		UpdateLevel ();
		startUI.SetActive (false);
		GameRunning = true;
		js.joyEnable = true;
		GameObject tPlayer = GameObject.Instantiate (playerPre);
		tPlayer.transform.SetParent (gameLayer, false);
		m_playerMove = tPlayer.GetComponent<MonPlayerMove> ();

		plSlider.maxValue = m_playerMove.GetComponent<MPlayerInfo> ().getRealHp ();
		updateSliderAndText ();
		// The first prop appears after 1 s, then one every 10 s until the invoke is cancelled.
		InvokeRepeating ("addProp", 1, 10);
	}

	public void updateSliderAndText ()
	{

		plSlider.value = m_playerMove.GetComponent<MPlayerInfo> ().getRealHp ();
		bloodText.text = m_playerMove.GetComponent<MPlayerInfo> ().getRealHp () + "/" + plSlider.maxValue;
		m_playerMove.GetComponent<MPlayerInfo> ().updateHp ();
	}

	void addProp ()
	{
		var prop = (GameObject)GameObject.Instantiate (propPre);
		prop.transform.SetParent (bgEffLayer, false);
		var chance = Random.Range (1, 101); 
		prop.GetComponent<MProp> ().SetType (GetTypeByInt (chance));
		// The upper bounds of integer Random.Range are exclusive, so with defaults rows run 4 to
		// 11 and columns 3 to 21.
		var r1 = Random.Range (4, row - 3);
		var c1 = Random.Range (3, col - 5);
		prop.transform.localPosition = getLocalPosByRowAndCol (r1, c1);
		prop.transform.localScale = new Vector3 (0, 0, 0);
		prop.transform.DOScale (new Vector3 (1, 1, 1), 1f).OnComplete (() => {
			prop.transform.DOScale (new Vector3 (1.1f, 1.1f, 1f), 1f).SetLoops (-1, LoopType.Yoyo);
		});
		// A prop spawned within 100 units of the player moves vertically 100 to 299 units away
		// from the screen middle, into the half the player is not in.
		if(Vector3.Distance(prop.transform.localPosition,m_playerMove.GetComponent<MPlayerInfo>().transform.localPosition)<=100){
			if(m_playerMove.GetComponent<MPlayerInfo>().transform.localPosition.y>=ScreenInfo.y/2){
				prop.transform.localPosition=new Vector3(prop.transform.localPosition.x,ScreenInfo.y/2-Random.Range(100,300),prop.transform.localPosition.z);
			}else{
				prop.transform.localPosition=new Vector3(prop.transform.localPosition.x,ScreenInfo.y/2+Random.Range(100,300),prop.transform.localPosition.z);
			}
		}
	}

	public void addPropAtPos (Vector3 worldPos)
	{
		var prop = (GameObject)GameObject.Instantiate (propPre);
		prop.transform.SetParent (bgEffLayer, false);
		var chance = Random.Range (1, 101); 
		prop.GetComponent<MProp> ().SetType (GetTypeByInt (chance));
		prop.transform.position = worldPos;
		prop.transform.localScale = new Vector3 (0, 0, 0);
		prop.transform.DOScale (new Vector3 (1, 1, 1), 1f).OnComplete (() => {
			prop.transform.DOScale (new Vector3 (1.1f, 1.1f, 1f), 1f).SetLoops (-1, LoopType.Yoyo);
		});
		
	}

	MPropType GetTypeByInt (int chance)
	{
		MPropType type = MPropType.Normal;
		// chance is 1 to 100: Normal 44%, then Moon, Shot, Penetrate and CircleBullet at 11% each,
		// and SunShield 12%.
		if (chance <= 44) {
			type = MPropType.Normal;
		} else if (chance <= 55) {
			type = MPropType.Moon;
		} else if (chance <= 66) {
			type = MPropType.Shot;
		} else if (chance <= 77) {
			type = MPropType.Penetrate;
		} else if (chance <= 88) {
			type = MPropType.CircleBullet;
		} else if (chance <= 100) {
			type = MPropType.SunShield;
		}
		return type;
	}

	MonDir getStateByVec (Vector2 v)
	{
		MonDir dir = MonDir.Right;
		// The first match wins. Right and Left use strict < while Up and Down use <=, so (1,1)
		// becomes Up and (-1,-1) becomes Down.
		if (Vector2.Angle (v, new Vector2 (1, 0)) < 45) {
			dir = MonDir.Right;
		} else if (Vector2.Angle (v, new Vector2 (0, 1)) <= 45) {
			dir = MonDir.Up;
		} else if (Vector2.Angle (v, new Vector2 (-1, 0)) < 45) {
			dir = MonDir.Left;
		} else if (Vector2.Angle (v, new Vector2 (0, -1)) <= 45) {
			dir = MonDir.Down;
		}
		return dir;
	}
	int currentEnemyNum;
	public GameObject effPre;
	public GameObject[] enemyPre;

	void addEnemy ()
	{
		StartCoroutine ("startAddEnemy", 0);
	}

	IEnumerator startAddEnemy (float waitTime)
	{
		if (!isInboss) {
			// Type checks run in a fixed order: every 30th spawn is a boss, then multiples of 9,
			// 5, 6 and 7. So 45 gives a follower, 35 a shooter, 12 a curve mover and 14 an
			// accelerator.
			currentEnemyNum++;
			MMonster monType = MMonster.MonNormal;
			var pre = enemyPre [0];
			if (currentEnemyNum % 30 == 0) {
				AppGlobal.UM.playAudio (instance.clips [10], false);
				Sequence sq = DOTween.Sequence();
				var tr = warnPrompt.DOFade (1, 0.5f);
				sq.Append (tr);
				tr = warnPrompt.DOFade (0.2f, 0.5f);
				sq.Append (tr);
				// The warning fades from 1 to 0.2 over one second per loop, four times, then is
				// hidden.
				sq.SetLoops(4);
				sq.OnComplete(()=>{
					warnPrompt.alpha=0;
				});
				pre = enemyPre [4];
				monType = MMonster.MonBoss;
				// Setting isInboss stops Update from spawning; this method also skips spawning
				// while it stays set.
				isInboss = true;
			} else if (currentEnemyNum % 9 == 0) {
				pre = enemyPre [2];
				monType = MMonster.MonFollow;
			} else if (currentEnemyNum % 5 == 0) {
				pre = enemyPre [3];
				monType = MMonster.MonShoot;
			} else if (currentEnemyNum % 6 == 0) {
				pre = enemyPre [1];
				monType = MMonster.MonCurve;
			} else if (currentEnemyNum % 7 == 0) {
				pre = enemyPre [5];
				monType = MMonster.MonAcc;
			}
			yield return new WaitForSeconds (waitTime);
			GameObject go = (GameObject)GameObject.Instantiate (pre);
			go.transform.SetParent (gameLayer, false);
			var mC = go.GetComponent<MEnemyCtrl> ();
			enemys.Add (mC);
			mC.playerTrs = m_playerMove.transform;
			mC.SetBossTimes (bossTimes);
			var r1 = Random.Range (3, row - 3);
			var c1 = Random.Range (3, col - 3);
			if (monType == MMonster.MonBoss) {
				r1 = 3;
				// The boss always appears at row 3, column 13, which is (675, 575).
				c1 = 13;
				MEnemyBoss tBoss = (MEnemyBoss)mC;
				tBoss.setPro (true, true);
			} else if (monType == MMonster.MonShoot) {
				MShootEnemy shootEnemy = (MShootEnemy)mC;
				MBulletType type = MBulletType.Normal;
				var chance = Random.Range (1, 101);
				// Shooting enemies fire normal bullets 70% of the time and circle bullets 30%.
				if (chance <= 70) {
					type = MBulletType.Normal;
				} else if (chance <= 100) {
					type = MBulletType.Circle;
				}
				shootEnemy.setMbType (type);
			}
			mC.setLocalPosByRowAndCol (r1, c1); 
			mC.setRandomDir ();
			// The enemy stays hidden for one second with the spawn effect attached, then becomes
			// active.
			go.SetActive (false);
			GameObject eff = (GameObject)GameObject.Instantiate (effPre);
			eff.transform.SetParent (go.transform, false);
			yield return new  WaitForSeconds (1f);
			go.SetActive (true);
			pre = null;
		}

	}

	public void GameOver ()
	{

		GameRunning = false;
		js.joyEnable = false;

		startUI.SetActive (true);
		startAndExitBtn.GetComponentInChildren<Text> ().text = "退出游戏";
		startUI.transform.FindChild ("TipsText").GetComponent<Text> ().text = "游戏结束，你的得分是" + scoreManager.getScore ();
		startAndExitBtn.onClick.AddListener (() => {
			SubmitScore ();
			playOpenAudio();
		});
	}


	public void SubmitScore ()
	{
		// ExitGame is passed as the completion callback, so this object is destroyed after the
		// upload call reports back.
		otherGameManager.uploadScorce ((scoreManager.getScore ()), "bingQi", ExitGame);
	}

	public  void ExitGame ()
	{
		GameObject.Destroy (this.gameObject);
	}

	public void ShowExitGameUI ()
	{
		// Leaving through this dialog exits without uploading the score.
		AppGlobal.UM.dialogisOK.openDialog ("本次结果将不会上传，确定要退出游戏吗？", "确定", "取消", ExitGame, null);
	}

	public int needAddEnemyNum = 20;

	public AudioClip[] clips;
	public GameObject[] bulletPre;
	public GameObject[] enemyBulletPre;
	int bossTimes;
	[HideInInspector]
	public bool isInboss;

	public void UpdateLevel ()
	{
		// The first StartGame raises this from 0 to 1. Only later levels show the prompt.
		bossTimes++;
		levelTxt.text = bossTimes.ToString ();
		if (bossTimes >= 2) {
			StartCoroutine (showUI());
		}
	}

	public  CanvasGroup propmtUI;
	public Image rainBowImg;
	public CanvasGroup warnPrompt;
	IEnumerator showUI ()
	{
		// The prompt fades in over 0.5 s, stays until 1.5 s, then fades out over 1 s.
		propmtUI.DOFade(1f,0.5f);
		yield return new WaitForSeconds(1.5f);
		propmtUI.DOFade(0f,1);
	}
}
