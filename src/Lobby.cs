/*
 * Runs the lobby screen. Start creates or resyncs the persistent UserData object. OnGUI draws a
 * paged strip of level buttons, the rating window and a timed free-coin button. Update sends taps
 * through a raycast to methods named by the sprite buttons. Coins and the last collection time
 * live in PlayerPrefs, and lastCollTm, loaded in Start, drives the countdown on every GUI pass.
 * Awake turns screenScale into a height ratio, and Start scales buttonSize by it after a short
 * wait.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class Lobby : MonoBehaviour
{
    public GUISkin menuSkin;
    public GameObject userData;
    public LevelInfo[] slotData;
    public Vector2 buttonSize;
    public Texture lockTexture;
    public Vector2 lockSize;
    public Vector2 lockOffset;

    private int menuNumber;
    /// <summary>
    /// pageNumber is the strip page; OnGUI turns it into a leftward shift of every slot.
    /// </summary>
    private float pageOffset, pageNumber;
    public ButtonInfo[] buttonInfoLobby;
    public Texture2D CollectButticon;
    /// <summary>
    /// Cooldown in seconds between free coin collections, measured from lastCollTm.
    /// </summary>
    public int WAITING_TIME_COLLECT_COIN = 14400;

    /// <summary>
    /// Last collection time in DateTime binary form, stored in PlayerPrefs as a string; if parsing
    /// fails it stays 0, which is DateTime.MinValue, so the button shows ready.
    /// </summary>
    [HideInInspector]
    public long lastCollTm;
    public GUIStyle myFontStyle;

    [HideInInspector]
    float screenScale = 640;
    [HideInInspector]
    bool showRate;

    //Awake
    public virtual void Awake()
    {
        screenScale = Screen.height / screenScale;
    }

    //Start
    public virtual System.Collections.IEnumerator Start()
    {
        // The wait comes before buttonSize is scaled, so the first OnGUI passes lay out with the
        // unscaled size.
        yield return new WaitForSeconds(0.1f);

        //Find saved data
        // A UserData clone already present means the lobby was re-entered in this session, so the
        // launch is not counted again.
        GameObject data = GameObject.Find("UserData(Clone)");
        if (data == null)
        {
            Instantiate(userData, transform.position, transform.rotation);
            // The launch count persists; from the sixth counted launch on, the rating window opens
            // unless the Rate! button has stored HaveRated as 1.
            int runNo = PlayerPrefs.GetInt("LaunchNo");
            PlayerPrefs.SetInt("LaunchNo", (runNo + 1));
            Debug.Log("launch time = " + (runNo + 1));
            if ((runNo + 1) > 5 && (PlayerPrefs.GetInt("HaveRated") == 0)) showRate = true;
        }
        else
        {
            // On re-entry, the Player-tagged UserData takes the coin total saved in PlayerPrefs
            // whenever the two differ.
            if (GameObject.FindWithTag("Player"))
            {
                UserData userDataChk = GameObject.FindWithTag("Player").GetComponent<UserData>();
                float savedCoins = PlayerPrefs.GetFloat("Coins");
                if (savedCoins != userDataChk.coins)
                {
                    userDataChk.coins = savedCoins;
                    userDataChk.fluxCoins = savedCoins;
                    userDataChk.UpdateUserInfo();
                }
            }
        }

        // Runs once per Start, so after it buttonSize holds screen-scaled values.
        buttonSize.Set(buttonSize.x * screenScale, buttonSize.y * screenScale);
        long.TryParse(PlayerPrefs.GetString("LastCollectCoinTm"), out lastCollTm);
    }

    /// <summary>
    /// Fills the rating window; both buttons close it by clearing showRate, and only Rate! stores
    /// HaveRated so later launches skip the prompt.
    /// </summary>
    public virtual void WindowProcedure(int winId)
    {
        if (GUI.Button(new Rect(40 * screenScale, 230 * screenScale, 150 * screenScale, 40 * screenScale), "Later"))
            showRate = false;

        if (GUI.Button(new Rect(210 * screenScale, 230 * screenScale, 150 * screenScale, 40 * screenScale), "Rate!"))
        {
            showRate = false;
            PlayerPrefs.SetInt("HaveRated", 1);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.slotapp");
        }
    }

    public virtual void OnGUI()
    {
        GUI.skin = menuSkin;
        if (slotData.Length > 0) //LEVEL: 1 - 4
        {
            float totalGapsWidth = 30;
            // The group is five buttons plus 30 pixels of gaps wide, so five slots show at once
            // and the group clips the rest.
            float groupWidth = (buttonSize.x * 5) + totalGapsWidth;
            GUI.BeginGroup(new Rect(Screen.width / 2 - groupWidth / 2, 180 * screenScale, groupWidth, buttonSize.y + 10), string.Empty, "Box");

            for (int i = 0; i < slotData.Length; i++)
            {
                // Slots sit one button width plus 5 pixels apart; with buttonSize.x 100, slot 2
                // starts at x 215.
                Vector2 slotPos = new Vector2(buttonSize.x * i + 5 + i * 5, 5);
                // Each page shifts slots left by the group width less 5; with groupWidth 530, page
                // 1 shifts by 525.
                float _pageOffset = (groupWidth * pageNumber) - (pageNumber * 5);

                Rect buttonRect = new Rect(slotPos.x - _pageOffset, slotPos.y, buttonSize.x, buttonSize.y);
                if (slotData[i].Icon != null)
                {
                    if (GUI.Button(buttonRect, slotData[i].Icon))
                    {
                        // Slot i unlocks at saved level 2i+1, so slot 0 needs level 1 and slot 2
                        // needs level 5; the ComingSoon Logo icon neither loads a scene nor shows
                        // a lock.
                        if ((2 * i + 1) <= PlayerPrefs.GetInt("Level") && slotData[i].Icon.name != "ComingSoon Logo")
                            Application.LoadLevel(slotData[i].sceneName);
                    }

                    if ((2 * i + 1) > PlayerPrefs.GetInt("Level") && slotData[i].Icon.name != "ComingSoon Logo")
                    {
                        GUI.Label(new Rect(slotPos.x - _pageOffset + lockOffset.x, slotPos.y + lockOffset.y, lockSize.x, lockSize.y), lockTexture);
                        // Hovering a locked slot labels its upper half with the level that unlocks
                        // it.
                        if (buttonRect.Contains(Event.current.mousePosition))
                        {
                            int lockLevelToShow = (2 * i + 1);

                            GUI.Label(new Rect(slotPos.x - _pageOffset, slotPos.y, buttonSize.x, buttonSize.y / 2), "Level " + lockLevelToShow.ToString());
                        }
                    }
                }
            }

            GUI.EndGroup();
        }

        // PREVIOUS, NEXT
        if (GUI.Button(new Rect(0, 180 * screenScale, 40, buttonSize.y + 10), "<")) // PREV
        {
            if (pageNumber > 0) pageNumber -= 1;

        }
        if (GUI.Button(new Rect(Screen.width - 40, 180 * screenScale, 40, buttonSize.y + 10), ">")) // NEXT
        {
            if (pageNumber < 4) pageNumber += 1;
        }

        if (showRate)
            GUI.Window(0, new Rect(Screen.width / 2 - 200 * screenScale, 150 * screenScale, 400 * screenScale, 300 * screenScale), WindowProcedure, "Do you like our app?  Please rate this app!");

        //Collect Button
        DateTime lastCollectTime = DateTime.FromBinary(lastCollTm);
        DateTime now = DateTime.Now;
        TimeSpan diffTm = now.Subtract(lastCollectTime);

        Rect buttonPos = new Rect(Screen.width - CollectButticon.width - 20, Screen.height - CollectButticon.height - 70, CollectButticon.width, CollectButticon.height);

        if (GUI.Button(buttonPos, CollectButticon))
        {
            if (diffTm.TotalSeconds >= WAITING_TIME_COLLECT_COIN) //14,400 == 4hr
            {
                //give money
                if (GameObject.FindWithTag("Player"))
                {
                    UserData userDataChk = GameObject.FindWithTag("Player").GetComponent<UserData>();
                    // After paying, the total and the current time are saved and lastCollTm is
                    // reloaded from that string; diffTm drops to near zero, so this same pass
                    // already draws the countdown.
                    userDataChk.AddCoins(200, true, 50);
                    PlayerPrefs.SetFloat("Coins", userDataChk.coins);
                    PlayerPrefs.SetString("LastCollectCoinTm", DateTime.Now.ToBinary().ToString());
                    diffTm = DateTime.Now.Subtract(now);
                    lastCollTm = long.Parse(PlayerPrefs.GetString("LastCollectCoinTm"));
                    print("Collected 200 coins");
                }
            }
        }
        if (diffTm.TotalSeconds >= WAITING_TIME_COLLECT_COIN)
        {
            GUI.Label(new Rect(buttonPos.right - 140, buttonPos.top + 17, 100, 30), "READY!", myFontStyle);
        }
        else
        {
            // Remaining time is split into truncated hours, minutes and seconds; with 3700 seconds
            // elapsed, 10700 remain, shown as 2:58:20.
            int _remainingH = (int)((WAITING_TIME_COLLECT_COIN - diffTm.TotalSeconds) / (60 * 60));
            int _remainingM = (int)((WAITING_TIME_COLLECT_COIN - diffTm.TotalSeconds - _remainingH * 3600) / 60);
            int _remainingS = (int)(WAITING_TIME_COLLECT_COIN - diffTm.TotalSeconds - _remainingH * 3600 - _remainingM * 60);

            GUI.Label(new Rect(buttonPos.right - 140, buttonPos.top + 17, 100, 30), "" + _remainingH + ":" + _remainingM + ":" + _remainingS, myFontStyle);
        }
    }

    //Update
    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
        if (Input.GetMouseButtonDown(0))
        {
            Click(Input.mousePosition);
        }
    }

    // Checks the click location
    public virtual void Click(Vector3 position)
    {
        print("POS " + position.x + "," + position.y);

        // The ray reaches at most 100 units from this object's camera; for each ButtonInfo whose
        // sprite owns the hit transform, the method on this component named by the text of
        // functionType runs with no delay.
        Ray ray = camera.ScreenPointToRay(position);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 100))
        {
            foreach (ButtonInfo button in buttonInfoLobby)
                if ((button.sprite != null) && (hit.transform == button.sprite.transform))
                {
                    print("Invoke function BuyCoin");
                    Invoke(button.functionType.ToString(), 0.0f);
                }
        }
    }

    // Function called on the buy coin button
    public virtual void BuyCoins()
    {
        // The sprite buttons stay gray after leaving for the store scene or a URL until
        // OnApplicationPause lightens them.
        DarkenButtons();
        print("Show Buycoins windows");
        Application.LoadLevel("buycoin1");
    }

    public virtual void Rateapp()
    {
        DarkenButtons();
        print("Show app store windows");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.slotapp");
    }

    public virtual void Moreapp()
    {
        DarkenButtons();
        print("Show Dev's home windows");
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    // When resume the app
    public virtual void OnApplicationPause()
    {
        LightenButtons();
    }

    /// <summary>
    /// Tints each assigned sprite's material gray, skips ones already gray, and ignores entries
    /// without a sprite; LightenButtons undoes it with white.
    /// </summary>
    public virtual void DarkenButtons()
    {
        foreach (ButtonInfo button in buttonInfoLobby)
            if ((button.sprite != null) && (button.sprite.GetComponent<SpriteRenderer>().material.color != Color.gray))
                button.sprite.GetComponent<SpriteRenderer>().material.color = Color.gray;
    }

    public virtual void LightenButtons()
    {
        foreach (ButtonInfo button in buttonInfoLobby)
            if ((button.sprite != null) && (button.sprite.GetComponent<SpriteRenderer>().material.color != Color.white))
                button.sprite.GetComponent<SpriteRenderer>().material.color = Color.white;
    }
}
