/*
 * Switches this team content area between a search panel, a chat panel, or neither by toggling the
 * active state of two inspector-assigned panel objects, and passes menu title text on to the
 * shared main UI controller.
 */
using UnityEngine;

public class TeamContent : DLPContent {
    public SearchTeamPanel SearchPanel {
        get {
            return this.searchPanel;
        }
    }

    [SerializeField] private SearchTeamPanel searchPanel;

    public TeamChatPanel TeamChatPanel {
        get {
            return this.teamChatPanel;
        }
    }

    [SerializeField] private TeamChatPanel teamChatPanel;

    /// <summary>
    /// Matching is exact and case-sensitive, so any other name, such as "chat", leaves both panels
    /// as they were.
    /// </summary>
    public void SetupUI(string uiName) {
        switch (uiName) {
            case "CHAT":
                this.searchPanel.gameObject.SetActive(false);
                this.teamChatPanel.gameObject.SetActive(true);
                break;
            case "SEARCH":
                this.searchPanel.gameObject.SetActive(true);
                this.teamChatPanel.gameObject.SetActive(false);
                break;
            // CREATE hides both panels.
            case "CREATE":
                this.searchPanel.gameObject.SetActive(false);
                this.teamChatPanel.gameObject.SetActive(false);
                break;
        }
    }

    public void SetSwitchButtonText(string text, bool localized = false) {
        MainUIController.Instance.SetMenuOptionTitle(text, localized);
    }
}
