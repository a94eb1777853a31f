using System;
using UnityEngine;

// Lobby.Click invokes the Lobby method of the same name, so each value names one.
public enum ButtonFunction
{
    BuyCoins,
    Rateapp,
    Moreapp
}

[Serializable]
public class ButtonInfo
{
    public GameObject sprite;
    public ButtonFunction functionType;
}
