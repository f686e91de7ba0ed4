/*
 * Makes a slot image draggable. On drag start it creates a temporary icon under the nearest parent
 * Canvas that shows the sprite for currentGwId at 80% of native size, and moves it with the
 * pointer until the drag ends or the object is disabled. BuZhenSelectMonster writes currentGwId,
 * isBy and byColor into each slot, and a null currentGwId marks an empty slot that makes no icon.
 * The icon ignores raycasts, so the drop target under the pointer is the one that receives OnDrop.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;

[RequireComponent(typeof(Image))]
public class BuZhenDragMe : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// When true, the icon takes the plane and rotation of whatever RectTransform is under the
    /// pointer. When false, it stays on the canvas plane.
    /// </summary>
    public bool dragOnSurfaces = true;


    private GameObject m_DraggingIcon;
    private RectTransform m_DraggingPlane;
    [HideInInspector]
    public string currentGwId;
    public string isBy;
    public string byColor;
    [HideInInspector]
    public Sprite currentSprite;

    public GameObject infoDlalog;//显示的窗口

    private int jc;
    public void OnBeginDrag(PointerEventData eventData)
    {
        
        // Runs before the existing-icon and empty-slot checks, so the guide closes on any drag
        // start while maoxianLevel is below 11.
        if (AppGlobal.UM.maoxianLevel < 11)
        {//第一次按地图后处理记录
            AppGlobal.UM.newPlayerGuide.CloseBuZhenNewPlayer();
        }
        // Only one dragged icon exists at a time.
        if (m_DraggingIcon != null)
            return;
        infoDlalog.SetActive(false);
        if (currentGwId == null)
        {//处理没有怪物
            Debug.Log("该位置没有怪物");
            return;
        }
        var canvas = FindInParents<Canvas>(gameObject);

        if (canvas == null)
            return;

        // We have clicked something that can be dragged.
        // What we want to do is create an icon for this.
        m_DraggingIcon = new GameObject("icon");

        m_DraggingIcon.transform.SetParent(canvas.transform, false);
        // Making the icon the canvas's last child draws it above the other UI.
        m_DraggingIcon.transform.SetAsLastSibling();

        var image = m_DraggingIcon.AddComponent<Image>();
        // The icon will be under the cursor.
        // We want it to be ignored by the event system.
        var group = m_DraggingIcon.AddComponent<CanvasGroup>();
        group.blocksRaycasts = false;

        //怪物
        currentSprite = JhUtils.getMonseterModel(currentGwId);
        image.overrideSprite = currentSprite;
        image.preserveAspect = true;//自动ratio屬性
        image.SetNativeSize();
        // Shrinks the native size to 80%. For example, 200×100 becomes 160×80.
        image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x*0.8f,image.rectTransform.sizeDelta.y * 0.8f);
        // When isBy is "1", setByColor styles the image with byColor. Otherwise the material is
        // cleared back to the default UI material.
        if (isBy == "1")
        {
            JhDataInfo.setByColor(byColor, image);
        }
        else
        {
            image.material = null;
        }

        if (dragOnSurfaces)
            m_DraggingPlane = transform as RectTransform;
        else
            m_DraggingPlane = canvas.transform as RectTransform;

        SetDraggedPosition(eventData);
        jc = 0;
        // Calls jici ten seconds later. jc is reset to 0 on each drag start.
        Invoke("jici", 10);
    }

    /// <summary>
    /// Clearing the reference as well as destroying the icon lets the next drag start create a
    /// fresh icon.
    /// </summary>
    void OnDisable()
    {
        if (m_DraggingIcon != null)//如果按[返回]时
        {
            Destroy(m_DraggingIcon);
            m_DraggingIcon = null;
        }
    }
    void jici()
    {
        if (jc > 10)
        {
            Destroy(m_DraggingIcon);
            m_DraggingIcon = null;
        }
    }
    public void OnDrag(PointerEventData data)
    {
        if (m_DraggingIcon != null)
            SetDraggedPosition(data);
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;

        var rt = m_DraggingIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        // The icon moves only when the pointer hits the plane. Otherwise it stays where it was
        // last placed.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
            rt.rotation = m_DraggingPlane.rotation;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_DraggingIcon != null)
        {
            Destroy(m_DraggingIcon);
            m_DraggingIcon = null;
        }
    }
    /// <summary>
    /// Checks the object itself first, then each parent up to the root. Returns null for a null
    /// object or when no ancestor has T.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;

        var comp = go.GetComponent<T>();

        if (comp != null)
            return comp;

        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
}
