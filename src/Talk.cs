/*
 * Plays a scripted conversation one line per nextTk call. Each line shows its speaker on the left
 * or right panel with a breathing scale tween. The callback given to startTk runs once every line
 * has been shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class Talk : MonoBehaviour {

	List<TalkContentModel> talks;
	int tkIndex;
	public TalkModel leftModel,rightModel;
	public UIUtilManager UM;
	public delegate void mHandle();
	public event mHandle tkOver;
	/// <summary>
	/// This flag is cleared for 0.5 s after each nextTk call, so rapid clicks do not skip lines.
	/// </summary>
	bool canNext=true;
	void Awake(){
		// Each portrait gets an endless yoyo scale tween that is built once and afterwards only
		// paused or played.
		leftTween=leftModel.imgModel.transform.DOScaleY(1.02f,1.0f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		leftTween.Pause();
		rightTween=rightModel.imgModel.transform.DOScaleY(1.02f,0.9f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		rightTween.Pause ();
	}
	public void startTk(List<TalkContentModel> tk,mHandle tag=null){
		canNext = true;
		// A null list skips the conversation and runs the callback straight away.
		if (tk == null) {
			tag();
			return;
		}
		gameObject.SetActive (true);
		leftModel.gameObject.SetActive(false);
		rightModel.gameObject.SetActive (false);
		tkOver = null;
		// This replaces any previous conversation's callback instead of adding to it.
		tkOver = tag;
		tkIndex = 0;
		talks = tk;
		nextTk ();
	}
	Tween leftTween,rightTween;
	public void nextTk(){
		if (!canNext) {
			Debug.Log("cd");
			return;
		}
		canNext = false;
		Invoke ("setNextTrue",0.5f);
		// Once the last line has been passed, this hides the dialog, fires the callback and stops
		// both tweens.
		if (tkIndex>=talks.Count) {
			gameObject.SetActive(false);
			if (tkOver!=null) {
				tkOver ();
			}
			leftTween.Pause();
			rightTween.Pause ();
			return;
		}
		TalkContentModel  tm=talks [tkIndex];
		if (tm.isLeft) {
			leftModel.gameObject.SetActive(true);
			rightModel.gameObject.SetActive (false);
			if (tm.headId==null) {
				// Left-side lines without a head id use UM.HeadId, while right-side lines use
				// headId exactly as given.
				tm.headId=UM.HeadId;
			}
			leftModel.imgModel.overrideSprite=JhUtils.getMonseterModel(tm.headId);
			leftModel.imgModel.SetNativeSize();
			leftTween.Play();
			leftModel.content.text=tm.content;
			leftModel.nickName.text=tm.nickName;
		}else {
			leftModel.gameObject.SetActive(false);
			rightModel.gameObject.SetActive (true);
			rightModel.imgModel.overrideSprite=JhUtils.getMonseterModel(tm.headId);
			rightModel.imgModel.SetNativeSize();
			rightTween.Play();			
			rightModel.content.text=tm.content;
			rightModel.nickName.text=tm.nickName;
		}
		tkIndex++;
	}
	void setNextTrue(){
		canNext = true;
	}
}
public class TalkContentModel{
	public string headId;
	public string nickName;
	public string content;
	public bool isLeft;
}
