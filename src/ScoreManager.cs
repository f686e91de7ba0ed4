/*
 * Keeps a running total as text, with the score being the number before the first '|'. addScore
 * parses that part of its argument, so adding "15|x" to "0|" stores "15|" and returns 15.
 */
using System;

/// <summary>
/// 分数管理
/// </summary>
public class ScoreManager
{
    string score="0|";
    public string getScore(){
        string[] scores = score.Split('|');
        return scores[0];
    }

    public int addScore(string s){
        string[] scores = score.Split('|');
        int sd = int.Parse(scores[0]);
        int sd2 = sd + int.Parse(s.Split('|')[0]);
        score=sd2+"|";
        return sd2;
    }
}
