using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of a table of panel buttons, cloned from a prefab for each row. A click on one of its
/// buttons raises the listeners with that button's index in the row.
/// </summary>
public class UITableCell : MonoBehaviour
{
    [SerializeField]
    protected Button[] buttons = new Button[0];

    protected readonly List<Action<int>> clickListeners = new List<Action<int>>();

    protected void Awake()
    {
        for (int i = 0; i < this.buttons.Length; i++)
        {
            int idx = i;
            this.buttons[i].onClick.AddListener(() =>
            {
                foreach (Action<int> listener in this.clickListeners.ToArray())
                {
                    listener(idx);
                }
            });
        }
    }

    public void AddClickButtonListener(Action<int> _listener)
    {
        this.clickListeners.Add(_listener);
    }

    public void RemoveAllClickButtonListener()
    {
        this.clickListeners.Clear();
    }
}
