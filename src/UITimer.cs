using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts down to a UTC time, showing what is left (h:mm:ss), and raises OnExpiredTimer once when
/// it is reached. The time left is taken when the count starts and then runs on the game's clock.
/// </summary>
public class UITimer : MonoBehaviour
{
    [SerializeField]
    protected Text timeText;

    public Action OnExpiredTimer;

    protected float endTime;
    protected bool isCounting;

    public void SetCountDownTimer(DateTime _utcTime)
    {
        this.endTime = Time.time + (float)(_utcTime - DateTime.UtcNow).TotalSeconds;
        this.isCounting = true;
        this.ShowTimeLeft();
    }

    public void DisableTimer()
    {
        this.isCounting = false;
        this.timeText.text = string.Empty;
    }

    protected void Update()
    {
        if (!this.isCounting)
        {
            return;
        }
        if (Time.time >= this.endTime)
        {
            this.isCounting = false;
            if (this.OnExpiredTimer != null)
            {
                this.OnExpiredTimer();
            }
            return;
        }
        this.ShowTimeLeft();
    }

    protected void ShowTimeLeft()
    {
        TimeSpan left = TimeSpan.FromSeconds(Mathf.Ceil(Mathf.Max(0f, this.endTime - Time.time)));
        this.timeText.text = string.Format("{0}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }
}
