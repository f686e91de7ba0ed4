/*
 * Keeps previews of the last two chat lines and writes them, newest first, into one Text with a
 * line break between them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using LitJson;
using System.Collections.Generic;

public class ScrollDialog : MonoBehaviour {
	//滚动公告
	public Text scrollText;
	[HideInInspector]
	public List<string> itemList=new List<string>();

	public void reloadMsg(){
		scrollText.text=string.Empty;
		for(int i=itemList.Count-1;i>=0;i--){
			scrollText.text+=itemList[i];
			if(i==1){
				scrollText.text+="\n";
			} 
		}
	}

	public void addMeg(string nickName,string contentTxt){
		// Link messages show their name part; plain text shows its first line cut to 10
		// characters, with "..." added at 10 or more.
		string show=contentTxt.Split('\n')[0];
		int minContextTxt=Mathf.Min(show.Length,10);
		string [] mid=contentTxt.Split('¤');
		if(mid.Length>1){
			show="<color=#00F4FFFF>"+nickName+"</color>:"+mid[2];
		}else{
			if(show.Length<10){
				show="<color=#00F4FFFF>"+nickName+"</color>:"+show.Substring(0,minContextTxt);
			}else{
				show="<color=#00F4FFFF>"+nickName+"</color>:"+show.Substring(0,minContextTxt)+"...";
			}
		}
		itemList.Add(show);
		if(itemList.Count>2){
			itemList.RemoveAt(0);
		}

	}


}
