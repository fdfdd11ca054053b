/*
 * A popup for choosing a quantity of one item that keeps a slider, a text field and a total-price
 * label in step. Slider moves, edited text and the arrow buttons all go through setCurrentValue,
 * which writes the value back to both controls and recomputes value × pricePerUnit. SetData fills
 * the fields that Set later shows, so its thumbnail, max and price appear only if it runs first.
 * The confirm buttons report the chosen amount through onSelected.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  항목별로 수량을 입력할 수 있는 PopPanel
/// </summary>
public class NumberPopPanel : PopPanel {
    /// <summary>
    /// 각 행에 표시하는 이미지
    /// </summary>
    protected Sprite thumbnail;
    /// <summary>
    /// 현재 항목의 갯수
    /// </summary>
    protected int currentValue;
    /// <summary>
    /// 항목별 더 추가해주면 포인트. ($와 비슷한 개념)
    /// </summary>
    protected int pricePerUnit;
    /// <summary>
    /// Upper bound for the arrows and typed input, and the slider's max once SetData runs; it is 99
    /// until then.
    /// </summary>
    protected int maxValue = 99;
    // 인터페이스(Scene resource일 시) UI 작동을 위한 객체
    [SerializeField] protected Slider valueSlider;
    [SerializeField] protected InputField valueInput;

    /// <summary>
    /// Called with true and the current value when a confirm group button is pressed.
    /// </summary>
    public Action<bool, int> onSelected;

    /// <summary>
    /// Setting the slider may raise onValueChanged and re-enter once; that second pass sets the
    /// same value, so it stops there.
    /// </summary>
    public void setCurrentValue(int _value){
        currentValue = _value;
        valueInput.text = _value.ToString();

        valueSlider.value = _value;

        // Shows the total, so 3 units at 50 each display 150.
        if (valueAry.Length > 0 && valueAry[1] != null){
            valueAry[1].text = (currentValue * pricePerUnit).ToString();
        }
    }

    // onClick Callbacks
    protected void handleOnClickBottonGroupBtns(int _idx){
        if(onSelected != null)
            onSelected(true, currentValue);
    }
    protected void handleOnClickArrowBtns(int _idx){
        // Index 0 decrements and index 1 increments within 1..maxValue. The arrows never go below
        // 1, though typing can reach 0.
        if(_idx == 0){
            if (currentValue > 1)
                setCurrentValue(currentValue - 1);
        } else if(_idx == 1){
            if (currentValue < maxValue)
                setCurrentValue(currentValue + 1);
        }
    }

    // Buttons
    protected override void SetInternalBtns() {
        internalButtonAry[0].onSubBtnClicked += handleOnClickBottonGroupBtns;
        internalButtonAry[1].onSubBtnClicked += handleOnClickArrowBtns;
        base.SetInternalBtns();
    }

    protected override void Set() {
        // Slider values are truncated to int.
        valueSlider.onValueChanged.AddListener((float _value) => { setCurrentValue((int)_value); });
        // Text that does not parse restores the current value, and numbers are clamped to
        // 0..maxValue, so 150 with max 99 becomes 99 and -5 becomes 0.
        valueInput.onEndEdit.AddListener((string _valueStr) => {
            int valueNumber;
            if (!int.TryParse(_valueStr, out valueNumber))
                valueNumber = currentValue;
            if (valueNumber < 0)
                setCurrentValue(0);
            else if(valueNumber > maxValue)
                setCurrentValue(maxValue);
            else
                setCurrentValue(valueNumber);
        });
        // Uses whatever SetData stored before this point; label 0 shows the max.
        if (thumbnail != null)
            interfaces[0].imgs[0].sprite = thumbnail;
        valueAry[0].text = maxValue.ToString();
        valueAry[1].text = (currentValue * pricePerUnit).ToString();
        base.Set();
    }

    /// <summary>
    /// Leaves the thumbnail and price unchanged. maxValue is applied to the slider before its
    /// value, so the value is not clamped to the old max.
    /// </summary>
    public void SetData(int _value, int _maxValue) {
        currentValue = _value;
        maxValue = _maxValue;
        valueSlider.maxValue = maxValue;
        valueSlider.value = _value;
        valueInput.text = _value.ToString();
    }

    /// <summary>
    /// Sets all four inputs; the labels refresh only through Set or setCurrentValue.
    /// </summary>
    public void SetData(Sprite _thumbnail, int _value, int _maxValue, int _pricePerUnit){
        thumbnail = _thumbnail;
        currentValue = _value;
        maxValue = _maxValue;
        valueSlider.maxValue = maxValue;
        valueSlider.value = _value;
        valueInput.text = _value.ToString();
        pricePerUnit = _pricePerUnit;
    }
}
