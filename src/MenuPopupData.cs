/*
 * Queues popups and shows them one at a time. Show enqueues a message and displays it at once only
 * if the popup is not already active. After ShowButtonsDelay the popup either hides itself or
 * builds buttons wired to HidePopup. HidePopup then dequeues the next message, so the queue keeps
 * moving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MenuPopupData
{
    public MenuPopupUI Ui;

    private Queue<MenuPopupParams> _popupQueue = new Queue<MenuPopupParams>();

    public struct MenuPopupButton
    {
        public string ButtonHeader;
        public Action ButtonHandler;
    }

    public struct MenuPopupParams
    {
        public string Header;
        public string Content;
        public float ShowButtonsDelay;
        public bool AutoHide;
        public List<MenuPopupButton> Buttons;
    }

    /// <summary>
    /// This overload leaves Buttons null, so a popup with autoHide false is handed a null button
    /// list.
    /// </summary>
    public void Show(string header, string content, float showButtonsDelay = 0f, bool autoHide = false)
    {
        _popupQueue.Enqueue(new MenuPopupParams
        {
            Header = header,
            Content = content,
            ShowButtonsDelay = showButtonsDelay,
            AutoHide = autoHide,
        });
        ShowPopup();
    }

    public void Show(MenuPopupParams menuPopupParams)
    {
        _popupQueue.Enqueue(menuPopupParams);
        ShowPopup();
    }

    private void ShowPopup()
    {
        // While a popup is showing, new messages wait in the queue until HidePopup runs.
        if (Ui.gameObject.activeInHierarchy)
        {
            return;
        }
        ShowNextMessage();
    }

    private void ShowNextMessage()
    {
        // When the queue is empty, HidePopup only hides the popup.
        if (_popupQueue.Count > 0)
        {
            Ui.Show();
            var info = _popupQueue.Dequeue();
            Ui.FillLabels(info.Header, info.Content);
            Ui.RunActionAfterDelay(() =>
            {
                if (info.AutoHide)
                {
                    HidePopup();
                }
                else
                {
                    Ui.CreateButtons(info.Buttons, HidePopup);
                }
            }, info.ShowButtonsDelay);
        }
    }

    public void HidePopup()
    {
        Ui.Hide();
        ShowNextMessage();
    }
}
