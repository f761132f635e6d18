/*
 * Base class for the sliding menu panels. Show and Hide both run MoveInOut, which flips IsIn and
 * slides the panel on or off screen, and IsMoving blocks further Show or Hide calls until the
 * slide ends. PanelController.CurrentlyIn tracks the panel most recently set moving. Showing a
 * panel first hides the current one, and a panel that has left can open its ShowAfterClose.
 * OnCreate registers the panel in PanelController's named field for its type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : MonoBehaviour
{

    public enum PanelType
    {
        StartGame = 0,
        IAPShop = 1,
        StartPlayPop = 2,
        PauseGame =3,
        BuyBoost = 4,
        NoMoreMoves = 5,
        GameOver = 6,
        RateUs = 7,
        BuyUpgrade = 8,
        ExitGame = 9,
        GiftPanel = 10,
        InstructionsPanel = 11
    }

    public PanelType MenuType;
    public bool IsIn;
    public bool IsMoving;

    public MenuPanel ShowAfterClose;

    public virtual void OnCreate()
    {
        // Only types 0 to 6 have a case; a panel of any other type registers nothing here.
        switch (MenuType)
        {
            case PanelType.StartGame:
                PanelController.instance.StartGame = this;
                break;
            case PanelType.IAPShop:
                PanelController.instance.IAPShop = this;
                break;
            case PanelType.StartPlayPop:
                PanelController.instance.StartPlayPop = this;
                break;
            case PanelType.PauseGame:
                PanelController.instance.PauseGame = this;
                break;
            case PanelType.BuyBoost:
                PanelController.instance.BuyBoost = this;
                break;
            case PanelType.NoMoreMoves:
                PanelController.instance.NoMoreMoves = this;
                break;
            case PanelType.GameOver:
                PanelController.instance.GameOver = this;
                break;
        }
    }

    public virtual void Show()
    {
        if (IsMoving)
            return;
        gameObject.SetActive(true);

        if (PanelController.instance.CurrentlyIn != null)
        {
            // When that panel is not already moving, its coroutine runs to its first yield inside
            // this call and sets CurrentlyIn to itself. MoveInOut below then sets CurrentlyIn to
            // this panel, which is why a leaving panel clears CurrentlyIn only while it still
            // holds itself.
            PanelController.instance.CurrentlyIn.Hide();
        }


        StartCoroutine(MoveInOut());
    }

    public virtual void Hide()
    {
        if (IsMoving)
            return;
        StartCoroutine(MoveInOut());
    }

    public virtual void OnFinishEnter()
    {
        
    }

    /// <summary>
    /// Entering goes from x -5 to an overshoot of 0.1, then to 0. Leaving goes from 0 to -0.1, then
    /// to 5. The first leg takes speedA and the second speedB, so entering takes 0.3 s + 0.1 s and
    /// leaving takes 0.1 s + 0.3 s.
    /// </summary>
    IEnumerator MoveInOut()
    {
        PanelController.instance.CurrentlyIn = this;
        gameObject.SetActive(true);
        float outSidex = 5f, midX = 0.1f, speedFast = 0.1f, speedSlow = 0.3f;
        Vector3 startPosition = IsIn ? Vector3.zero : new Vector3(-outSidex, 0f, 0f),
            midPosition = IsIn ? new Vector3(-midX, 0f, 0f) : new Vector3(midX, 0f, 0f),
            endPosition = IsIn ? new Vector3(outSidex, 0f, 0f) : Vector3.zero;

        float speedA = IsIn ? speedFast : speedSlow, speedB = IsIn ? speedSlow : speedFast;
        float startTime = Time.time;
        float normalize = 0;
        // Flipped before the slide, so from here on IsIn names the state being moved to.
        IsIn = !IsIn;
        IsMoving = true;
        while (normalize < 1f)
        {
            normalize = (Time.time - startTime) / speedA;
            // Clamped to 1, so the last frame of each leg lands exactly on its target point.
            normalize = normalize > 1f ? 1f : normalize ;
            transform.position = Vector3.Lerp(startPosition, midPosition,normalize);
            yield return null;
        }
        startTime = Time.time;
        normalize = 0;
        while (normalize < 1f)
        {
            normalize = (Time.time - startTime) / speedB;
            normalize = normalize > 1f ? 1f : normalize;
            transform.position = Vector3.Lerp(midPosition, endPosition, normalize);
            yield return null;
        }
        IsMoving = false;
        if (IsIn)
        {
            OnFinishEnter();
        }
        else
        {
            if (PanelController.instance.CurrentlyIn == this)
                PanelController.instance.CurrentlyIn = null;
            if (ShowAfterClose != null)
            {
                // Cleared after use, so a chained panel opens only once, as soon as this one has
                // left.
                ShowAfterClose.Show();
                ShowAfterClose = null;
            }
            gameObject.SetActive(false);
        }

    }
    #region ui
    public void OnClickClosePanel()
    {
        Audio.instance.playSound("Click");
        Hide();
    }
    #endregion
}
