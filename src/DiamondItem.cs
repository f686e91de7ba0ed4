/*
 * One cell of the elimination board: it holds a color id and a row and column, places itself on a
 * grid built from GameControl's origin and gap, and hands clicks to GameControl.select, which can
 * tint it red and back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 进化消除的细胞格子：颜色id、所在行列、特殊消除类型；点击时交给GameControl.select
/// </summary>
public class DiamondItem : MonoBehaviour
{
    public Sprite[] colorSprites;//颜色1~6对应的图片
    public int diamondId;
    public int rowIndex;
    public int colIndex;
    public bool IsLine;//是否为横/竖/全消的特殊细胞
    public SpeacialType sType;
    public bool isSpeClear;//被特殊细胞消除
    public bool isVerticalClear;//被竖向消除

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => GameControl.instance.select(this));
    }

    public void setColor(int colorId)
    {
        diamondId = colorId;
        // colorId counts from 1, so color 1 uses colorSprites[0]; an id of 0 or above the array
        // length throws.
        GetComponent<Image>().overrideSprite = colorSprites[colorId - 1];
    }

    public void setRowAndCol(int row, int col)
    {
        rowIndex = row;
        colIndex = col;
    }

    //移动到所在行列的位置，immediately为false时用GameControl.ttt_time做动画
    public void movePos(bool immediately)
    {
        // Column gives x and row gives y; with a gap of 100, row 2 and column 3 land at initPos
        // plus (300, 200).
        Vector3 pos = new Vector3(GameControl.initPos.x + colIndex * GameControl.gap, GameControl.initPos.y + rowIndex * GameControl.gap, 0);
        if (immediately)
        {
            transform.localPosition = pos;
        }
        else
        {
            transform.DOLocalMove(pos, GameControl.ttt_time, false);
        }
    }

    //选中变红
    public void doRed()
    {
        GetComponent<Image>().color = Color.red;
    }

    public void backColor()
    {
        GetComponent<Image>().color = Color.white;
    }
}
