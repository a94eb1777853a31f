using System;
using UnityEngine;

[Serializable]
public class UserData : MonoBehaviour
{
    public float coins;
    // The count shown on screen; it rolls toward coins.
    public float fluxCoins;

    private int fluxStep;
    private string coinText;

    //Awake
    public virtual void Awake()
    {
        // Kept across scene loads so the lobby finds it again when it is re-entered.
        DontDestroyOnLoad(gameObject);
        coins = PlayerPrefs.GetFloat("Coins");
        fluxCoins = coins;
        // A new player starts at level 1, which opens the first slot.
        if (PlayerPrefs.GetInt("Level") == 0) PlayerPrefs.SetInt("Level", 1);
        UpdateUserInfo();
    }

    //Update
    public virtual void Update()
    {
        if (fluxCoins < coins)
        {
            fluxCoins = Math.Min(fluxCoins + fluxStep, coins);
            UpdateUserInfo();
        }
    }

    public virtual void AddCoins(int amount, bool flux, int step)
    {
        coins += amount;
        fluxStep = step;
        if (!flux)
        {
            fluxCoins = coins;
            UpdateUserInfo();
        }
    }

    public virtual void UpdateUserInfo()
    {
        coinText = "Coins: " + fluxCoins;
    }

    public virtual void OnGUI()
    {
        GUI.Label(new Rect(20, 20, 200, 30), coinText);
    }
}
