/*
 * Shows one gallery cell for a SlimeUIElement. GallerySlimeRow calls either CopyParams or Hide on
 * each cell. CopyParams stores the element, toggles the canvas groups from its flags, sets the
 * price text and rebinds the click. The public handlers forward to the stored element, so they
 * need CopyParams to have run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GallerySlimeItem : MonoBehaviour
{
    public RawImage slimeImage;
    public Text text;
    public CanvasGroup main;
    public CanvasGroup deleteBtn;
    public CanvasGroup label;
    public CanvasGroup giftIndicator;
    public CanvasGroup priceLabel;
    public Text priceText;
    public CanvasGroup lockedPanel;
    public CanvasGroup availablePanel;
    public CanvasGroup newPanel;

    public void Hide()
    {
        GameUtils.Enable(main, false);
    }

    private SlimeUIElement elem;
    private Button button;

    public void CopyParams(SlimeUIElement e)
    {
        elem = e;

        GameUtils.Enable(main, true);
        slimeImage.texture = e.texture;
        text.text = LocalizationText.GetLocalizeTextByKey(e.localizedLabel);
        // The label is shown only when the localisation key is non-empty.
        GameUtils.Enable(label, e.localizedLabel.Length > 0);
        GameUtils.Enable(deleteBtn, e.IsDeleteable);
        GameUtils.Enable(giftIndicator, !e.isLocal);

        // The price label appears when either the locked or the available buy state is visible.
        bool priceLabelVisible = e.IsBuyLockedVisible() || e.IsBuyAvailableVisible();

        GameUtils.Enable(lockedPanel, e.IsBuyLockedVisible());
        GameUtils.Enable(availablePanel, e.IsBuyAvailableVisible());
        GameUtils.Enable(priceLabel, priceLabelVisible);

        if (priceLabelVisible)
        {
            priceText.text = Economics.FormatCredit(e.Cost);
        }

        GameUtils.Enable(newPanel, e.IsNew);

        // The old listener is removed first, so reusing this item does not stack handlers.
        button = GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        // A user item whose third ancestor's name ends in "User" deletes on click; any other item
        // selects. This needs at least three ancestors above the cell.
        if (elem.isUser && transform.parent.parent.parent.name.EndsWith("User"))
        {
            button.onClick.AddListener(OnDelete);
        }
        else
        {
            button.onClick.AddListener(() =>
                                       {
                                                            OnSelect();
                                                            // Set after selection, so the back button returns to
                                                            // slime selection and then restores the main back
                                                            // action.
                                                            InfoPanel.Instance.SetBackAction(() =>
                                       {
                                           Slimer.Instance.OnClickSlimeSelection();
                                           InfoPanel.Instance.SetMainBackButtonAction();
                                       });
                                       });
        }
    }

    public void OnSelect()
    {
        elem.OnSelect();
    }

    public void OnBuyAvailable()
    {
        elem.OnBuyAvailable();
    }

    public void OnBuyLocked()
    {
        elem.OnBuyLocked();
    }

    public void OnDelete()
    {
        elem.OnDelete();
    }
}
