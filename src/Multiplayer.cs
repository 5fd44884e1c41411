/*
 * Runs a two-player lobby screen. It shifts its child objects to fit the screen's aspect ratio and
 * fetches the host list about every ten seconds of unpaused play. Each received list is copied
 * into hostDataList by ReloadHosts and shown as rows by SetGameList. Every frame, drag turns touch
 * or mouse movement into nextY, and scroll clamps that value to 0..boundY, moves the list and
 * shows or hides the arrows. Hosting hides the list behind a moved camera, shows the menu and
 * starts a two-player server. The network callbacks count lobby players and send LoadGame once two
 * are present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Multiplayer : MonoBehaviour
{
    public GameObject listItemPrefab;
    public GameObject musicMenusPrefab;
    private AudioManager audioManager;
    private GameObject global;
    private Global globalScript;
    private GameObject networking;
    private Global networkingScript;
    /// <summary>
    /// Set only by BtnBack; once it is non-empty, OnClick ignores every later click.
    /// </summary>
    private string selected = string.Empty;
    /// <summary>
    /// Set by collide and cleared by drag when the touch or mouse button is released; drag does
    /// nothing while it is false.
    /// </summary>
    private bool touchingOverScrollPane;
    /// <summary>
    /// -1 means no gesture is in progress; drag fills these on the first held frame and resets them
    /// on release.
    /// </summary>
    private float touchYStart = -1f;
    private float touchYPrevious = -1f;
    /// <summary>
    /// Screen pixels per list unit (Screen.height / 768), so a drag moves the list the same
    /// relative distance at any resolution.
    /// </summary>
    private float touchOffset;
    private GameObject scrollPane;
    /// <summary>
    /// Target vertical position of the list; scroll clamps it to 0..boundY and writes it to the
    /// list's local y.
    /// </summary>
    private float nextY;
    /// <summary>
    /// Largest allowed nextY, recomputed by SetGameList from the number of rows; 0 means the list
    /// cannot scroll.
    /// </summary>
    private int boundY;
    private string currentSubMenu = string.Empty;
    private GameObject arrowTop;
    private GameObject arrowBottom;
    private GameObject menu;
    private Camera listCamera;
    private Vector2 JoinScrollPosition;
    /// <summary>
    /// Row i in the list carries i as its select argument, so SelectGame indexes this list
    /// directly.
    /// </summary>
    private List<MyHostData> hostDataList = new List<MyHostData>();
    private int joinPort;
    private string joinIP = string.Empty;
    private string joinPW = string.Empty;
    private bool joinUsePW;
    private string failConnectMessage = string.Empty;
    private int randConnectNr;
    private NetworkConnectionError lastConnectError;
    private string hostTitle;
    private string hostMOTD;
    private string hostDescription;
    private string hostPW;
    private int hostMaxPlayers;
    private int hostPort;
    private bool hostUsePassword;
    private string hostDevice;
    private bool hasParsedHostListOnce;
    /// <summary>
    /// Stops a second ReloadHosts from starting while one is still waiting or copying.
    /// </summary>
    private bool parsingHostList;
    private MultiplayerFunctions multiplayerFunctions;
    private MyHostData hData;
    private NetworkEngine networkEngine;
    /// <summary>
    /// Seconds since the last fetch; Refresh and CancelHost set it to 10 so that the next unpaused
    /// Update fetches at once.
    /// </summary>
    private float timeCounter;

    public virtual void Awake()
    {
        GameSettings.Clear();
        this.global = GameObject.Find("Global");
        if (this.global != null)
        {
            this.globalScript = (Global) this.global.GetComponent(typeof (Global));
            this.audioManager = (AudioManager) this.global.GetComponent(typeof (AudioManager));
        }
        // The one on this object is used when Global has none.
        if (this.audioManager == null)
            this.audioManager = (AudioManager) this.GetComponent(typeof (AudioManager));
        // Creates the menu music only when no MusicMenus object exists yet, so it isn't started
        // twice.
        GameObject music = GameObject.Find("MusicMenus");
        if (music == null)
        {
            music = (GameObject) Instantiate(this.musicMenusPrefab);
            music.name = "MusicMenus";
            this.audioManager.UpdateVolumeOnMusic(music);
            music.audio.Play();
        }
        this.SetCameras();
        // Height/width is floored at 2/3, and any taller ratio produces an x shift. Example:
        // 1024x768 gives ratio 0.75, widthFactor 1 - 0.6667/0.75 ≈ 0.111 and offset ≈ 0.111 * 576
        // = 64. A 960x640 screen gives offset 0.
        float ratio = (float) Screen.height / Screen.width;
        if (ratio < 0.6666667f)
            ratio = 0.6666667f;
        float widthFactor = 0.0f;
        if (ratio > 0.6666667f)
            widthFactor = 1f - 0.6666667f / ratio;
        int offset = (int) (widthFactor * 1152f / 2f);
        // Background, Header, BtnBack and Text move by +offset, while BtnHost and Menu move by
        // -offset. The arrows and List are only stored for later use.
        foreach (Transform transform in this.transform)
        {
            GameObject go = transform.gameObject;
            string name = go.name;
            if (name == "Background")
            {
                Vector3 localPosition = go.transform.localPosition;
                localPosition.x = localPosition.x + offset;
                go.transform.localPosition = localPosition;
            }
            else if (name == "Header")
            {
                Vector3 localPosition = go.transform.localPosition;
                localPosition.x = localPosition.x + offset;
                go.transform.localPosition = localPosition;
            }
            else if (name == "BtnBack")
            {
                Vector3 localPosition = go.transform.localPosition;
                localPosition.x = localPosition.x + offset;
                go.transform.localPosition = localPosition;
            }
            else if (name == "BtnHost")
            {
                Vector3 localPosition = go.transform.localPosition;
                localPosition.x = localPosition.x - offset;
                go.transform.localPosition = localPosition;
            }
            else if (name == "Menu")
            {
                Vector3 localPosition = go.transform.localPosition;
                localPosition.x = localPosition.x - offset;
                go.transform.localPosition = localPosition;
                this.menu = go;
            }
            else if (name == "Text")
            {
                Vector3 localPosition = go.transform.localPosition;
                localPosition.x = localPosition.x + offset;
                go.transform.localPosition = localPosition;
            }
            else if (name == "ArrowTop")
                this.arrowTop = go;
            else if (name == "ArrowBottom")
                this.arrowBottom = go;
            else if (name == "List")
                this.scrollPane = go;
        }
        // Example: a 1536-pixel-high screen gives 2, so 30 pixels of finger travel scroll 15 list
        // units.
        this.touchOffset = Screen.height / 768f;
        // Both arrows start hidden; scroll decides their visibility from the next frame onward.
        this.arrowTop.renderer.enabled = false;
        this.arrowBottom.renderer.enabled = false;
        // The hosting menu stays hidden until Host shows it.
        this.menu.SetActiveRecursively(false);
        this.networkEngine = (NetworkEngine) GameObject.Find("NetworkEngine").GetComponent(typeof (NetworkEngine));
    }

    public virtual void Start()
    {
        // FullHostListReceived is handed to SetHostListDelegate below; each call of it starts
        // ReloadHosts.
        this.multiplayerFunctions = (MultiplayerFunctions) this.gameObject.AddComponent(typeof (MultiplayerFunctions));
        this.joinPort = MultiplayerFunctions.SP.defaultServerPort;
        this.joinIP = this.joinPW = string.Empty;
        this.hostDataList = new List<MyHostData>();
        MultiplayerFunctions.SP.SetHostListDelegate(new MultiplayerFunctions.VoidDelegate(this.FullHostListReceived));
    }

    public virtual void Update()
    {
        // Nothing happens while the game is paused: no dragging, no scrolling and no host-list
        // polling.
        if (Time.timeScale == 0)
            return;
        this.drag();
        this.scroll();
        // Once 10 seconds have accumulated, the list is fetched and the counter restarts from
        // zero.
        this.timeCounter += Time.deltaTime;
        if (this.timeCounter < 10)
            return;
        MultiplayerFunctions.SP.FetchHostList();
        this.timeCounter = 0.0f;
    }

    public virtual void OnClick(string target)
    {
        // Back is final. Even without Global, selected stays set and later clicks are dropped.
        if (this.selected.Length != 0)
            return;
        GameObject btn = GameObject.Find(target);
        GameObject obj = null;
        foreach (Transform transform in btn.transform)
        {
            if (transform.gameObject.name == "Btn")
                obj = transform.gameObject;
        }
        if (target == "BtnBack")
        {
            this.selected = target;
            if (this.global == null)
                return;
            // Any hosted game is dropped and unregistered before the screen switches to Home.
            this.CancelHost();
            this.globalScript.setSection("Home");
        }
        else if (target == "BtnRefresh")
            this.Refresh();
        else if (target == "BtnHost")
            this.Host();
        else if (target == "BtnHostCancel")
            this.HostCancel();
    }

    public virtual void Refresh()
    {
        // Forces a fetch on the next Update instead of waiting for the 10-second timer.
        this.timeCounter = 10f;
        GameObject.Find("BtnRefresh").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void Host()
    {
        GameObject btn = GameObject.Find("BtnHost");
        GameObject obj = null;
        foreach (Transform transform in btn.transform)
        {
            if (transform.gameObject.name == "Btn")
                obj = transform.gameObject;
        }
        // The host button stays unclickable while hosting; HostCancel turns its collider back on.
        obj.collider.enabled = false;
        this.menu.SetActiveRecursively(true);
        Vector3 localPosition = this.listCamera.transform.localPosition;
        // Moving the list camera to x 4000 takes the game list out of view; HostCancel puts it
        // back at 2000.
        localPosition.x = 4000f;
        this.listCamera.transform.localPosition = localPosition;
        // Scrolling restarts from the top the next time the list is shown.
        this.nextY = 0.0f;
        this.SendHostData();
    }

    public virtual void HostCancel()
    {
        GameObject btn = GameObject.Find("BtnHost");
        GameObject obj = null;
        foreach (Transform transform in btn.transform)
        {
            if (transform.gameObject.name == "Btn")
                obj = transform.gameObject;
        }
        obj.collider.enabled = true;
        obj.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
        Vector3 localPosition = this.listCamera.transform.localPosition;
        localPosition.x = 2000f;
        this.listCamera.transform.localPosition = localPosition;
        // Also forces a fresh host-list fetch through CancelHost.
        this.CancelHost();
    }

    public virtual void OnBtnHostDown()
    {
        GameObject btn = GameObject.Find("BtnHost");
        GameObject obj = null;
        foreach (Transform transform in btn.transform)
        {
            if (transform.gameObject.name == "Btn")
                obj = transform.gameObject;
        }
        obj.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void OnBtnHostOut()
    {
        GameObject btn = GameObject.Find("BtnHost");
        GameObject obj = null;
        foreach (Transform transform in btn.transform)
        {
            if (transform.gameObject.name == "Btn")
                obj = transform.gameObject;
        }
        obj.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void CancelHost()
    {
        // Setting timeCounter to 10 makes the list refresh on the next frame after hosting stops.
        this.timeCounter = 10f;
        Network.Disconnect();
        MasterServer.UnregisterHost();
    }

    public virtual void SetCameras()
    {
        // The list camera is the one with depth 1; if several cameras match, the last one found
        // wins.
        foreach (Camera camera in Camera.allCameras)
        {
            if (camera.depth == 1)
                this.listCamera = camera;
        }
    }

    /// <summary>
    /// Marks the start of a drag; drag checks this flag before reading input.
    /// </summary>
    public virtual void collide() => this.touchingOverScrollPane = true;

    private void drag()
    {
        if (!this.touchingOverScrollPane)
            return;
        // Only exactly one touch counts. With two or more touches, touched stays false and the
        // mouse is not read, so the gesture is treated as released.
        bool touched = UnityEngine.Input.touchCount == 1;
        float touchX = -1f;
        float touchY = -1f;
        if (touched)
        {
            touchX = UnityEngine.Input.touches[0].position.x;
            touchY = UnityEngine.Input.touches[0].position.y;
        }
        // The mouse is a fallback only when there are no touches at all.
        if (UnityEngine.Input.touchCount == 0)
        {
            touched = UnityEngine.Input.GetMouseButton(0);
            touchX = -1f;
            touchY = -1f;
            if (touched)
            {
                touchX = UnityEngine.Input.mousePosition.x;
                touchY = UnityEngine.Input.mousePosition.y;
            }
        }
        if (this.touchYStart == -1)
            this.touchYStart = touchY;
        if (!touched)
        {
            this.touchYStart = -1f;
            this.touchYPrevious = -1f;
            this.touchingOverScrollPane = false;
        }
        else
        {
            // On the first held frame the previous y equals the current y, so the first delta is 0
            // and the list doesn't jump.
            if (this.touchYPrevious < 0)
                this.touchYPrevious = touchY;
            // Screen y grows upward, so dragging up raises nextY and moves the list up. Example:
            // with touchOffset 2, moving from y 400 to 430 adds 15.
            float delta = (touchY - this.touchYPrevious) / this.touchOffset * 1f;
            this.nextY += delta;
            this.touchYPrevious = touchY;
        }
    }

    private void scroll()
    {
        if (this.nextY < 0)
            this.nextY = 0.0f;
        if ((double) this.nextY > (double) this.boundY)
            this.nextY = this.boundY;
        // The top arrow appears once the list is scrolled more than 10 units. The bottom arrow
        // shows while more than 10 units remain before boundY, so with boundY 0 both are hidden.
        this.arrowTop.renderer.enabled = this.nextY <= 10 ? false : true;
        this.arrowBottom.renderer.enabled = (double) this.nextY >= (double) this.boundY - 10.0 ? false : true;
        Vector3 localPosition = this.scrollPane.transform.localPosition;
        localPosition.y = this.nextY;
        this.scrollPane.transform.localPosition = localPosition;
    }

    public virtual void RemoveGameList()
    {
        foreach (Transform transform in this.scrollPane.transform)
        {
            // The Categories child is kept; every other child of the list is a game row and is
            // destroyed.
            if (transform.gameObject.name != "Categories")
                Destroy(transform.gameObject);
        }
    }

    public virtual IEnumerator SetGameList()
    {
        this.RemoveGameList();
        // The bound starts at -475 and grows by 50 per row plus 50 at the end. For 3 rows that
        // gives -275, which is clamped to 0, so there is no scrolling. Nine rows give 25. Twelve
        // rows give 175.
        this.boundY = -519;
        this.boundY += 44;
        int i = 0;
        foreach (MyHostData myHostData in this.hostDataList)
        {
            this.hData = myHostData;
            GameObject row = (GameObject) Instantiate(this.listItemPrefab);
            row.name = "Score" + (i + 1);
            row.transform.parent = this.scrollPane.transform;
            row.transform.localScale = new Vector3(1, 1, 1);
            Vector3 localPosition = row.transform.localPosition;
            localPosition.x = 0.0f;
            row.transform.localPosition = localPosition;
            localPosition = row.transform.localPosition;
            // Rows are 50 units apart, starting at -64: row 0 at -64, row 1 at -114, and so on.
            localPosition.y = -64 + -50 * i;
            row.transform.localPosition = localPosition;
            localPosition = row.transform.localPosition;
            localPosition.z = 0.0f;
            row.transform.localPosition = localPosition;
            foreach (Transform transform in row.transform)
            {
                GameObject go = transform.gameObject;
                string name = go.name;
                if (name == "Device")
                {
                    TextMesh textMesh = (TextMesh) go.GetComponent(typeof (TextMesh));
                    textMesh.text = this.hData.device.ToUpper();
                }
                else if (name == "PlayerName")
                {
                    TextMesh textMesh = (TextMesh) go.GetComponent(typeof (TextMesh));
                    textMesh.text = this.hData.title.ToUpper();
                }
                else if (name == "BtnSelect")
                {
                    TouchButton touchButton = (TouchButton) go.GetComponent(typeof (TouchButton));
                    // The row index becomes the button's argument and is parsed back by
                    // SelectGame. ToUpper leaves digits unchanged.
                    touchButton.upArgument = i.ToString().ToUpper();
                }
            }
            ++i;
            this.boundY += 50;
        }
        this.boundY += 50;
        if (this.boundY < 0)
            this.boundY = 0;
        // Re-clamps nextY to the new bound, so a list that got shorter doesn't stay scrolled past
        // its end.
        this.scroll();
        // The rows are built before this return, and the empty enumerator lets StartCoroutine
        // finish immediately.
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
    }

    public virtual void SelectGame(string value)
    {
        // int.Parse throws on text that isn't a number, and an index outside hostDataList throws
        // as well. OnFinalFailedToConnect is passed so that a failed connection shows a popup.
        int index = int.Parse(value);
        MyHostData hostData = this.hostDataList[index];
        if (hostData == null)
            return;
        MultiplayerFunctions.SP.HostDataConnect(hostData.realHostData, string.Empty, true, new MultiplayerFunctions.VoidDelegate(this.OnFinalFailedToConnect));
    }

    private void SendHostData()
    {
        // The port comes from the hostPort preference, or defaultServerPort when none is saved.
        // The title comes from the PlayerName preference.
        this.hostPort = PlayerPrefs.GetInt("hostPort", MultiplayerFunctions.SP.defaultServerPort);
        this.StartHostingGame(PlayerPrefs.GetString("PlayerName"), this.hostPort, this.GetDevice());
    }

    private string GetDevice()
    {
        // Produces the label that is registered with the host alongside the title. An iOS device
        // with an unlisted generation falls back to "iOS".
        RuntimePlatform platform = Application.platform;
        string str;
        if (platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor)
            str = "PC";
        else if (platform == RuntimePlatform.WindowsWebPlayer)
            str = "PC WEB PLAYER";
        else if (platform == RuntimePlatform.OSXPlayer || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.OSXDashboardPlayer)
            str = "MAC";
        else if (platform == RuntimePlatform.OSXWebPlayer)
            str = "MAC WEB PLAYER";
        else if (platform == RuntimePlatform.IPhonePlayer)
        {
            switch (iPhoneSettings.generation)
            {
                case iPhoneGeneration.iPhone:
                    str = "iPhone";
                    break;
                case iPhoneGeneration.iPhone3G:
                    str = "iPhone 3G";
                    break;
                case iPhoneGeneration.iPhone3GS:
                    str = "iPhone 3GS";
                    break;
                case iPhoneGeneration.iPhone4:
                    str = "iPhone 4";
                    break;
                case iPhoneGeneration.iPodTouch1Gen:
                    str = "iPod Touch";
                    break;
                case iPhoneGeneration.iPodTouch2Gen:
                    str = "iPod Touch 2";
                    break;
                case iPhoneGeneration.iPodTouch3Gen:
                    str = "iPod Touch 3";
                    break;
                case iPhoneGeneration.iPodTouch4Gen:
                    str = "iPod Touch 4";
                    break;
                case iPhoneGeneration.iPad1Gen:
                    str = "iPad";
                    break;
                case iPhoneGeneration.iPad2Gen:
                    str = "iPad 2";
                    break;
                default:
                    str = "iOS";
                    break;
            }
        }
        else
            str = platform == RuntimePlatform.Android ? "ANDROID" : "UKNOWN";
        return str;
    }

    /// <summary>
    /// Hosting is always for two players. StartServer is passed one slot (players - 1) because the
    /// host takes the other. The port is clamped into 10000..100000 before use, and an empty title
    /// becomes "NoTitle".
    /// </summary>
    public virtual void StartHostingGame(string hostSettingTitle, int hostPort, string device)
    {
        // A server that is already running is shut down before the new one is started.
        if (Network.isServer)
            Network.Disconnect();
        if (hostSettingTitle == string.Empty)
            hostSettingTitle = "NoTitle";
        int players = 2;
        hostPort = Mathf.Clamp(hostPort, 10000, 100000);
        // GameSettings is cleared and then refilled, so no value from an earlier session remains.
        GameSettings.Clear();
        GameSettings.motd = "MOTD";
        GameSettings.device = device;
        GameSettings.serverTitle = hostSettingTitle;
        GameSettings.port = hostPort;
        GameSettings.IP = "localhost";
        GameSettings.players = players;
        GameSettings.password = string.Empty;
        MultiplayerFunctions.SP.StartServer(string.Empty, hostPort, players - 1, true);
        MultiplayerFunctions.SP.RegisterHost(GameSettings.serverTitle, GameSettings.device);
    }

    public virtual void DisableMenu()
    {
        // Cancels only while a connection attempt is still in progress.
        if (!MultiplayerFunctions.SP.IsConnecting())
            return;
        MultiplayerFunctions.SP.CancelConnection();
    }

    public virtual void OpenSubMenu(string newMenu) => this.currentSubMenu = newMenu;

    public virtual void OnPlayerConnected()
    {
        // The host starts at 1 from OnServerInitialized, so the first client raises the count to
        // 2. That client is then sent the count, and LoadGame runs on everyone.
        this.networkEngine.ModifyPlayersInLobby(1);
        if (this.networkEngine.GetPlayersInLobby() != 2)
            return;
        this.networkEngine.networkView.RPC("SetPlayersInLobby", RPCMode.Others, new object[1]
        {
            this.networkEngine.GetPlayersInLobby()
        });
        this.networkEngine.networkView.RPC("LoadGame", RPCMode.All, new object[0]);
    }

    public virtual void OnServerInitialized() => this.networkEngine.ModifyPlayersInLobby(1);

    public virtual void FullHostListReceived() => this.StartCoroutine(this.ReloadHosts());

    public virtual IEnumerator ReloadHosts()
    {
        // A call that arrives while a parse is running does nothing; the running one finishes with
        // the list it read.
        if (!this.parsingHostList)
        {
            this.parsingHostList = true;
            HostData[] newData = MultiplayerFunctions.SP.GetHostData();
            int hostLength = -1;
            // The loop polls every 0.5 s until two reads in a row return the same count. Example:
            // 3, then 4, then 4 stops after two waits.
            while (hostLength != newData.Length)
            {
                hostLength = newData.Length;
                yield return new WaitForSeconds(0.5f);
                newData = MultiplayerFunctions.SP.GetHostData();
            }
            this.hostDataList.Clear();
            int i = 0;
            HostData[] hostDataArray = newData;
            int length = hostDataArray.Length;
            while (i < length)
            {
                MyHostData myHostData = new MyHostData();
                myHostData.realHostData = hostDataArray[i];
                myHostData.connectedPlayers = hostDataArray[i].connectedPlayers;
                myHostData.IP = hostDataArray[i].ip;
                myHostData.port = hostDataArray[i].port;
                myHostData.maxPlayers = hostDataArray[i].playerLimit;
                myHostData.passwordProtected = hostDataArray[i].passwordProtected;
                myHostData.title = hostDataArray[i].gameName;
                myHostData.useNAT = hostDataArray[i].useNat;
                myHostData.device = hostDataArray[i].comment;
                this.hostDataList.Add(myHostData);
                // Yields one frame after every third entry, which spreads long lists over several
                // frames.
                if (this.hostDataList.Count % 3 == 0)
                    yield return 0;
                ++i;
            }
            this.parsingHostList = false;
            this.hasParsedHostListOnce = true;
            // The rows are rebuilt only after the whole list has been copied.
            this.StartCoroutine(this.SetGameList());
            yield break;
        }
    }

    public virtual void OnFinalFailedToConnect() => this.gameObject.SendMessage("OpenPopup", "Unable to connect to the server", SendMessageOptions.DontRequireReceiver);

    public virtual void OnPlayerDisconnected() => this.gameObject.SendMessage("OpenPopup", "Opponent left the game", SendMessageOptions.DontRequireReceiver);

    public virtual void OnDisconnectedFromServer()
    {
        // If the hosting menu is open, the disconnect just closes it and resets its cancel button.
        // Otherwise the player is told the opponent left.
        if (this.menu.active)
        {
            GameObject.Find("BtnHostCancel").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
            this.menu.SetActiveRecursively(false);
        }
        else
            this.gameObject.SendMessage("OpenPopup", "Opponent left the game", SendMessageOptions.DontRequireReceiver);
        // Only a server is registered with the master server, so only a server needs to
        // unregister.
        if (!Network.isServer)
            return;
        MasterServer.UnregisterHost();
    }

    /// <summary>
    /// Pausing or quitting removes this host from the master server list.
    /// </summary>
    public virtual void OnApplicationPause(bool pause) => MasterServer.UnregisterHost();

    public virtual void OnApplicationQuit() => MasterServer.UnregisterHost();
}
