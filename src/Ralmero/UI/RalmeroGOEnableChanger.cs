/*
 * Sets every listed GameObject active or inactive according to the one flag stored for the current
 * state index, so enableStateAry needs an entry for each state index that is used.
 */
using UnityEngine;

namespace Ralmero.UI
{
    public class RalmeroGOEnableChanger : RalmeroChanger
    {
        [SerializeField]
        protected GameObject[] gameObjectAry;

        [SerializeField]
        protected bool[] enableStateAry;

        protected override void ReportState()
        {
            for(int i = 0; i < this.gameObjectAry.Length; i++)
            {
                this.gameObjectAry[i].SetActive(this.enableStateAry[this.CurrentStateIndex]);
            }
        }
    }
}
