/*
 * Keeps a running amount for one trash type and shows it in a text; SetAmount adds to the amount
 * rather than replacing it.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class RecycleUIData
{
    public TrashType trashType;
    public TextMeshProUGUI AmountText;

    private int amount;
    
    public void SetAmount(int amount)
    {
        this.amount += amount;
        AmountText.text = this.amount.ToString();
    }
}
