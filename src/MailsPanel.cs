/*
 * Shows the player's system mails in a scrolling list and logs page entry on enable and disable.
 * SetStartingData takes the ordered mail ids and a lookup of mail dictionaries. For each id it
 * fills one MailCell with an unread flag, an expiry countdown, an icon and a title, and for reward
 * mails a row of reward sub-cells built by the static SetItems. Each cell is registered with the
 * shared ScrollRectItemListener, which RemoveMail updates when a mail expires or a caller removes
 * it by index. Clicks on a cell are forwarded with its index through OnClickSystemMail.
 */
using Script.Manager;
using System;
using System.Collections.Generic;
using Ralmero;
using Ralmero.Extensions;
using Ralmero.Localization;
using Ralmero.UI;
using UnityEngine;
using UnityEngine.UI;

public class MailsPanel : UIPanelView
{
    /// <summary>
    /// Receives the mail's list index and its cell when a mail button is pressed; while it is null,
    /// clicks do nothing.
    /// </summary>
    public System.Action<int, ItemCell> OnClickSystemMail;

    [SerializeField]
    protected UITabbedFolder tabbedFolder;
    [SerializeField]
    protected ItemCellSetter systemMailSetter;
    [SerializeField]
    protected ScrollRectItemListener scrollRectItemListener;

    protected override void OnEnable()
    {
        base.OnEnable();
        FlurryTopManager.LogEnterPage("Main", "Mails");
    }

    /// <summary>
    /// Disabling logs a return to the main page, so the page log follows the panel's visibility.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        FlurryTopManager.LogEnterPage("Main", "Main");
    }

    /// <summary>
    /// systemMail gives both the display order and the ids. Every id must be a key of mailData, and
    /// each mail dictionary must hold "msgType" and "payload", or the indexers and casts throw
    /// while that cell is built. Reset runs before the setter starts adding this call's cells to
    /// the listener.
    /// </summary>
    public void SetStartingData(List<string> systemMail, Dictionary<string, Dictionary<string, object>> mailData)
    {
        scrollRectItemListener.Reset();
        systemMailSetter.SetItems(systemMail.Count, onSetItemCell: (idx, item) =>
        {
            var mailCell = (MailCell)item;
            Dictionary<string, object> mail = mailData[systemMail[idx]];
            var mailId = systemMail[idx];
            var type = (string)mail["msgType"];

            // Read state is looked up by mail id in the local save, not taken from mailData.
            if (!GameLocalSaveManager.IsMailRead(mailId))
            {
                mailCell.SetNew(true);
            }

            if (mail.ContainsKey("expires"))
            {
                // The expiry string is parsed by Convert.ToDateTime with the current culture. The
                // callback captures this cell's idx, so an expiring mail hides its own cell.
                DateTime expiresTimeUTC = Convert.ToDateTime((string)mail["expires"]);
                mailCell.SetExpireTime(expiresTimeUTC, () =>
                {
                    RemoveMail(idx);
                });
            }

            // title collects the sender's display name for reward mails; it stays empty when the
            // mail has no sender.
            var payload = (Dictionary<string, object>)mail["payload"];
            string title = string.Empty;
            if (type == "reward")
            {
                // The payload avatar is only a fallback: a sender found among friends overwrites
                // it with the friend's avatarId below.
                if (payload.ContainsKey("avatar"))
                {
                    mailCell.icon = ResourcesManager.GetIcon((string)payload["avatar"]);
                }

                if (mail.ContainsKey("sender"))
                {
                    string sender = (string)mail["sender"];
                    // A known friend supplies both the title (the profile name) and the icon,
                    // while an unknown sender is shown by its raw id.
                    if (GameDataManager.SocialManager.HasFriendData(sender))
                    {
                        var friendData = GameDataManager.SocialManager.GetFriendData(sender);
                        var profileData = (Dictionary<string, object>)friendData["profile"];
                        title = (string)profileData["name"];

                        mailCell.icon = ResourcesManager.GetIcon((string)profileData["avatarId"]);
                        // When the profile lists other ids, the first one's identity also starts a
                        // profile picture load into the same image.
                        if (profileData.ContainsKey("otherIds"))
                            SetOtherIdAvatar((List<object>)profileData["otherIds"], mailCell.IconImage);
                    }
                    else
                    {
                        title = sender;
                    }
                }
                // Title is set only when rewards exist; a reward mail without them leaves the
                // cell's Title as it was.
                if (payload.ContainsKey("rewards"))
                {
                    var rewardItems = (List<object>)payload["rewards"];
                    SetItems(mailCell, rewardItems);
                    // reasonValue takes precedence over the sender name as the {0} argument of the
                    // localized reason. For example, with a reason text of "{0} sent a gift" and a
                    // friend sender, the friend's profile name fills {0}. When reasonValue is
                    // present it fills {0} instead, and with no sender the reason text is shown
                    // unformatted.
                    if (payload.ContainsKey("reasonValue"))
                    {
                        mailCell.Title = string.Format(RalmeroDynamicLocalizer.Get((string)payload["reason"]), (string)payload["reasonValue"]);
                    }
                    else
                    {
                        if (Util.IsNullOrEmpty(title))
                        {
                            mailCell.Title = RalmeroDynamicLocalizer.Get((string)payload["reason"]);
                        }
                        else
                        {
                            mailCell.Title = string.Format(RalmeroDynamicLocalizer.Get((string)payload["reason"]), title);
                        }
                    }
                }
            }
            else if (type == "message")
            {
                // For message mails, a sender who is not a friend gets no icon here; the payload
                // avatar is used only when no sender is given at all.
                if (mail.ContainsKey("sender"))
                {
                    string sender = (string)mail["sender"];
                    if (GameDataManager.SocialManager.HasFriendData(sender))
                    {
                        var friendData = GameDataManager.SocialManager.GetFriendData(sender);
                        var profileData = (Dictionary<string, object>)friendData["profile"];
                        mailCell.icon = ResourcesManager.GetIcon((string)profileData["avatarId"]);

                        if (profileData.ContainsKey("otherIds"))
                            SetOtherIdAvatar((List<object>)profileData["otherIds"], mailCell.IconImage);
                    }
                }
                else
                {
                    if (payload.ContainsKey("avatar"))
                    {
                        mailCell.icon = ResourcesManager.GetIcon((string)payload["avatar"]);
                    }
                }
                if (payload.ContainsKey("title"))
                {
                    // title may be a list of literal strings or a single localization key.
                    if (payload["title"].IsType<List<object>>())
                    {
                        var titles = (List<object>)payload["title"];
                        // The localized IMAGE_KEY text is read as a number and wrapped by the list
                        // length to pick one title. With key 7 and three titles, 7 % 3 = 1 picks
                        // the second title, which is shown as stored, without localization.
                        int imgKey = Convert.ToInt32(RalmeroDynamicLocalizer.Get("IMAGE_KEY")) % titles.Count;
                        mailCell.Title = (string)titles[imgKey];
                    }
                    else if (payload["title"].IsType<string>())
                    {
                        mailCell.Title = RalmeroDynamicLocalizer.Get((string)payload["title"]);
                    }
                }
                else
                {
                    mailCell.Title = string.Empty;
                }
            }

            // This is the same index that RemoveMail and OnClickSystemMail use.
            mailCell.SetupButtonListener(idx, handleOnClickSystemMailBtn);
            var scrollItem = ((ItemCell)mailCell).GetComponent<ScrollRectItem>();
            // The content is hidden before registration; EnableItems on the listener runs later
            // from the setter's trailing callback.
            scrollItem.HideContent();
            scrollRectItemListener.AddItem(scrollItem);

            return true;
        }, () =>
        {
            // Passed as the setter's final callback; it enables the items that the per-cell
            // callback registered.
            scrollRectItemListener.EnableItems();
        });
    }

    /// <summary>
    /// Fills one mail cell's reward sub-cells from its reward list. Each entry is a dictionary
    /// keyed by "type", and most types also need "qty". A sub-cell callback returns false only for
    /// a part or fragment whose id is unknown to the parts data. Unmatched types leave the sub-cell
    /// untouched and still return true.
    /// </summary>
    private static void SetItems(MailCell rankCell, List<object> rewardItems)
    {
        rankCell.SetItems(rewardItems.Count, onSetItemCell: (itemIdx, rewardItem) =>
        {
            var item = (Dictionary<string, object>)rewardItems[itemIdx];
            var mailItemCell = (PartItemCell)rewardItem;
            var itemType = (string)item["type"];
            switch (itemType)
            {
                // Currency rewards enable IconImage explicitly; the stamina-like kinds below set
                // the icon without doing so.
                case "gems":
                    mailItemCell.icon = UIResourceManager.GetCurrencyIcon(StoreDataManager.Currency.gems);
                    mailItemCell.IconImage.enabled = true;
                    mailItemCell.Text = item["qty"].ToString();
                    break;
                case "coins":
                    mailItemCell.icon = UIResourceManager.GetCurrencyIcon(StoreDataManager.Currency.coins);
                    mailItemCell.IconImage.enabled = true;
                    mailItemCell.Text = item["qty"].ToString();
                    break;
                case "giftpoints":
                    mailItemCell.icon = UIResourceManager.GetCurrencyIcon(StoreDataManager.Currency.giftpoints);
                    mailItemCell.IconImage.enabled = true;
                    mailItemCell.Text = item["qty"].ToString();
                    break;
                // Type strings are matched case-sensitively, so these three keep their capitals
                // while the others are lower case.
                case "Stamina":
                    mailItemCell.icon = UIResourceManager.GetStaminaIcon(StaminaType.Stamina);
                    mailItemCell.Text = item["qty"].ToString();
                    break;
                case "EventKey":
                    mailItemCell.icon = UIResourceManager.GetStaminaIcon(StaminaType.EventKey);
                    mailItemCell.Text = item["qty"].ToString();
                    break;
                case "PVCTicket":
                    mailItemCell.icon = UIResourceManager.GetStaminaIcon(StaminaType.PVCTicket);
                    mailItemCell.Text = item["qty"].ToString();
                    break;
                case "part":
                case "frag":
                    // The id comes from "id" when present, otherwise from "partId" in the nested
                    // "data" dictionary.
                    string partId = string.Empty;
                    if (item.ContainsKey("id"))
                    {
                        partId = item["id"].ToString();
                    }
                    else
                    {
                        //PartID取得
                        var data = (Dictionary<string, object>)item["data"];
                        partId = data["partId"].ToString();
                    }
                    //error ignore
                    if (!GameDataManager.PartsDataManager.HasPartsDict(partId))
                        return false;

                    // Quantity is optional for parts and is shown with an "x" prefix, so qty 3
                    // shows "x3".
                    if (item.ContainsKey("qty"))
                    {
                        mailItemCell.Text = "x" + item["qty"].ToString();
                    }
                    //PartsDict取得
                    var partsDict = GameDataManager.PartsDataManager.GetPartsDict(partId);
                    // The parts entry's modelId, when present, replaces the part id as the icon
                    // key.
                    string modelId = partId; //partId or achatarId
                    if (partsDict.ContainsKey("modelId"))
                    {
                        modelId = (string)partsDict["modelId"];
                    }
                    PartsType partsType = PartsDataManager.GetPartsTypeByPartId(partId);
                    UIResourceManager.SetPartIcon(modelId, mailItemCell.IconImage, partsType, true);

                    // The type string itself ("part" or "frag") is parsed into the cell's item
                    // type enum.
                    mailItemCell.Type = Util.ParseTo<PartItemCell.ItemType>(itemType);
                    var rank = Convert.ToInt32(partsDict["grade"]);
                    //----------------------------------------------------------------------
                    // レア度スクロールアイコンで表示
                    //----------------------------------------------------------------------
                    mailItemCell.rank = UIResourceManager.GetGradeIcon((GradeStar)rank);
                    // Skins are drawn in two layers: the base icon is tinted by the stored integer
                    // colour, and a sticker cover image sits on top.
                    if (partsType == PartsType.SKIN)
                    {
                        string cover = partsDict["sticker"].ToString();
                        int color = Convert.ToInt32(partsDict["color"]);
                        mailItemCell.IconImage.color = Util.IntToColor(color);
                        UIResourceManager.SetPartIcon(cover, mailItemCell.IconCoverImg, partsType, true);
                    }
                    break;
                case "mat":
                    // Materials take their grade from the material data, not from the parts
                    // dictionary.
                    mailItemCell.Type = PartItemCell.ItemType.mat;
                    UIResourceManager.SetMaterialIcon((string)item["id"], mailItemCell.IconImage, true);
                    mailItemCell.Text = item["qty"].ToString();

                    var id = (string)item["id"];
                    var materialDict = GameDataManager.PartsDataManager.GetMaterialData(id);
                    var rank2 = Convert.ToInt32(materialDict["grade"]);
                    mailItemCell.rank = UIResourceManager.GetGradeIcon((GradeStar)rank2);
                    break;
                // Both draw and drawticket rewards use the draw ticket icon.
                case "draw":
                    UIResourceManager.SetDrawTicketIcon((string)item["id"], mailItemCell.IconImage, true);
                    mailItemCell.Text = item["qty"].ToString();
                    break;
                case "drawticket":
                    UIResourceManager.SetDrawTicketIcon((string)item["id"], mailItemCell.IconImage, true);
                    mailItemCell.Text = item["qty"].ToString();
                    break;
            }
            return true;
        });
    }

    /// <summary>
    /// Hides the cell at idx and unregisters its scroll item. Cells are neither destroyed nor
    /// reindexed, so the other mails keep their indices.
    /// </summary>
    public void RemoveMail(int idx)
    {
        var item = systemMailSetter.GetItem(idx);
        item.gameObject.SetActive(false);
        scrollRectItemListener.RemoveItem(item.GetComponent<ScrollRectItem>());
    }

    private void handleOnClickSystemMailBtn(int idx, ItemCell cell)
    {
        if (OnClickSystemMail != null)
            OnClickSystemMail(idx, cell);
    }

    /// <summary>
    /// Only the first entry of otherIds is used; an empty list leaves the image unchanged.
    /// </summary>
    void SetOtherIdAvatar(List<object> otherIds, Image avatarImage)
    {
        if (otherIds.Count > 0)
        {
            var otherId = (Dictionary<string, object>)otherIds[0];
            var identity = (string)otherId["identity"];
            FacebookManager.SetProfilePicture(identity, avatarImage);
        }
    }
}
