/*
 * Moves the player's UI object each frame, but only while its state is Walk, in the direction held
 * in m_dir. Leaving any screen edge wraps it to the opposite side. It also repositions the shot
 * origin on MPlayerAtk and mirrors the sprite when moving left.
 */
using UnityEngine;
using UnityEngine.UI;
public class MonPlayerMove : MonoBehaviour
{
	RectTransform rectTrs;
	Image img;
	public MonDir m_dir = MonDir.Right;
	public float speed = 8;
	void Awake ()
	{
		rectTrs = this.transform.FindChild ("MplayerModel").GetComponent<RectTransform> ();
		img = this.transform.FindChild ("MplayerModel").GetComponent<Image> ();
		playerAtk = this.transform.GetComponent<MPlayerAtk> ();
	}

	MPlayerAtk playerAtk;
	void Start ()
	{
		// The inspector speed is scaled once here, so the default 8 becomes 4.8.
		speed = speed*0.6f;
	}

	public MMoveState m_state = MMoveState.Idle;
	public Slider hpSlider;

	public void SetDir (MonDir d)
	{
		m_dir = d;

	}

	void Update ()
	{
		// Idle and Dead states leave the position untouched.
		if(m_state!=MMoveState.Walk) return;
		switch (m_dir) {
		case MonDir.Up:
			{
				// Step is speed*60*deltaTime, about speed units per frame at 60 fps.
				Vector3 targetPos = this.transform.localPosition + new Vector3 (0, 1, 0) * speed * 60 * Time.deltaTime;
				playerAtk.shootPos.localPosition = new Vector3 (0, 30, 0);
				if (targetPos.y >= MonsterGameCtrl.instance.ScreenInfo.y + rectTrs.sizeDelta.y / 2) {
					targetPos.y = rectTrs.sizeDelta.y / 2;
				}
				this.transform.localPosition = targetPos;
			}
			break;
		case MonDir.Down:
			{
				Vector3 targetPos = this.transform.localPosition + new Vector3 (0, -1, 0) * speed * 60 * Time.deltaTime;
				playerAtk.shootPos.localPosition = new Vector3 (0, -30, 0);
				if (targetPos.y <= -rectTrs.sizeDelta.y / 2) {
					// Wrapping down uses a fixed height of 750, the same grid height as
					// MonsterGameCtrl.getLocalPosByRowAndCol.
					targetPos.y = 750 - rectTrs.sizeDelta.y / 2;
				}
				this.transform.localPosition = targetPos;

			}
			break;
		case MonDir.Left:
			{
				Vector3 targetPos = this.transform.localPosition + new Vector3 (-1, 0, 0) * speed * 60 * Time.deltaTime;
				playerAtk.shootPos.localPosition = new Vector3 (30, 0, 0);
				if (targetPos.x < -50) {
					targetPos.x = MonsterGameCtrl.instance.ScreenInfo.x + 50;
				}
				this.transform.localPosition = targetPos;
				// A 180° turn about Y mirrors the sprite to face left. The HP slider is reset to
				// zero rotation so its display stays unmirrored.
				img.transform.eulerAngles = new Vector3 (0, 180, 0);
				hpSlider.transform.eulerAngles = new Vector3 (0, 0, 0);

			}
			break;
		case MonDir.Right:
			{
				Vector3 targetPos = this.transform.localPosition + new Vector3 (1, 0, 0) * speed * 60 * Time.deltaTime;
				playerAtk.shootPos.localPosition = new Vector3 (30, 0, 0);
				// Horizontal wrap is symmetric: past width+50 goes to -50, and below -50 goes to
				// width+50.
				if (targetPos.x > MonsterGameCtrl.instance.ScreenInfo.x + 50) {
					targetPos.x = -50;
				}
				this.transform.localPosition = targetPos;
				img.transform.eulerAngles = new Vector3 (0, 0, 0);
				hpSlider.transform.eulerAngles = new Vector3 (0, 0, 0);
			}
			break;
		}
	}
}
