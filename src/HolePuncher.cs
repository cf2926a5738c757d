/*
 * Lets the player drag a puncher image across the screen and punch a clipping-card item by
 * releasing it over one. While not dragged and interactable, Update eases it back to its parent's
 * position with iTween. A drag clears the remembered item, OnEnterCardItem records one while the
 * game runs, and OnEndDrag punches it if it is next in line, then swaps the sprite.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HolePuncher : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Sprite puncherReady;
    public Sprite puncherActive;
    public Sprite puncherPunch;
    public Image image;
    public Animation anim;
    /// <summary>
    /// Suppresses the return glide in Update while the pointer holds the puncher.
    /// </summary>
    private bool isDragging = false;
    private UiView_ClippingCard clippingCard;
    private ClippingCardItem currentCardItem;

    [HideInInspector]
    public bool isInteractable = true;
    
    private void OnEnable()
    {
        isInteractable = true;
    }
    
    private void Start () {
        clippingCard = GetComponentInParent<UiView_ClippingCard>();
        anim.Play();
    }
    
    private void Update()
    {
        // Starts a glide only when no tween is already running on this object.
        if (!isDragging && iTween.Count(this.gameObject) == 0 && isInteractable)
        {
            iTween.MoveUpdate(this.gameObject, this.transform.parent.position, 1f);
        }
    }
    
    #region IBeginDragHandler implementation

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Clearing here means only an item entered during this drag can be punched.
        currentCardItem = null;
        isDragging = true;
        image.sprite = puncherActive;
        anim.Stop();
    }

    public void OnPointerClick()
    {
        image.sprite = puncherActive;
    }

    #endregion

    #region IDragHandler implementation

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 pos = eventData.position;
        float maxX = Screen.width * 0.9f;
        
        // Past 90% of screen width the overshoot is doubled: width 1000 gives maxX 900, so pointer
        // x 950 places the puncher at 1000.
        if (eventData.position.x > maxX)
        {
            float dragDistance = pos.x - maxX;
            pos.x = pos.x + dragDistance;
        }
        this.transform.position = pos;
    }

    #endregion

    #region IEndDragHandler implementation

    public void OnEndDrag(PointerEventData eventData)
    {
        if (currentCardItem != null && currentCardItem.nextUpToPunch)
        {
            clippingCard.PunchItem(currentCardItem);
            image.sprite = puncherPunch;
        }
        else
        {
            image.sprite = puncherReady;
        }
        
        currentCardItem = null;
        isDragging = false;
        anim.Play();
    }

    #endregion

    /// <summary>
    /// Outside a running game the item is not recorded, so releasing shows the ready sprite.
    /// </summary>
    public void OnEnterCardItem(ClippingCardItem item)
    {
        if (clippingCard.isGameRunning)
        {
            currentCardItem = item;
        }
    }

    public void ReturnToStart()
    {
        this.transform.localPosition = Vector3.zero;
    }
}
