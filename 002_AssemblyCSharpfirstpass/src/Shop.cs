/*
 * Runs the vehicle and tool shop screen. It shows one vehicle at a time with its stats, price and
 * a scrollable row of sub-tools, and the player can buy through UI buttons or a joystick. Update
 * calls UpdateButtonStates every frame, so labels, buy buttons and scroller arrows always follow
 * the shared fields (currentVehicleIdx, money, inventory, firstVisibleTool). Prev and Next start a
 * two-half slide of the info panel plus a camera move, and OnTweenDone swaps the vehicle in the
 * middle while ShopState blocks other input. A purchase goes from PurchaseVehicle or PurchaseTool
 * to a popup, then to PurchaseConfirmed or PurchaseCancelled, and joystick input is sampled at the
 * end of each Update and acted on at the start of the next.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Random=UnityEngine.Random;

using MiniJSON;

public class Shop : MonoBehaviour
{
    /// <summary>
    /// Edge state for one menu input: PRESSED lasts a single Update so a held stick or button acts
    /// once, STILL_DOWN covers the frames it stays held, and NOT_PRESSED is the only state from
    /// which a new press is detected.
    /// </summary>
    enum JoystickButtonState
    {
        NOT_PRESSED,
        PRESSED,
        STILL_DOWN,
    }

    // Mapping Unity elements
    public Transform pivotBGVehicleInfo;
    public Transform pivotToolLine;
    public Transform pivotToolLineBG;
    public UILabel labelVehicleName, labelVehicleDesc;
    public UILabel labelVehicleWeight, labelVehiclePower, labelVehicleFuel, labelVehicleCapacity;
    public UILabel labelVehicleStarsNeeded;
    public UIButton buttonPrev, buttonNext;

    public UIButton buttonBuyVehicle;
    public GameObject buttonVehicleOwned;
    public GameObject objPopup, objPopupCongrats;
    public UILabel labelPopupText;
    public Transform pivotCertificate;

    /// <summary>
    /// Count of entries at the front of tools that are vehicles; Prev, Next and the arrow
    /// visibility keep currentVehicleIdx within 0 to numVehicles-1.
    /// </summary>
    public int numVehicles;
    
    /// <summary>
    /// Panel rest position captured at the start of Prev or Next; both slide halves are measured
    /// from it and the second half tweens back to it.
    /// </summary>
    private Vector3 posVehicleOrig;
    /// <summary>
    /// Duration of the camera move; each panel slide half takes half of it, so with 1.0 the panel
    /// leaves in 0.5 s, returns in 0.5 s and the camera arrives after 1.0 s.
    /// </summary>
    public float transitionTime;

    public Transform[] pivotToolSnapPoints;
    public UIScrollView scrollView;
    public UIButton buttonPrevTool, buttonNextTool;

    // Joystick/keyboard input
    JoystickButtonState joystate_back;
    JoystickButtonState joystate_ok;
    JoystickButtonState joystate_down;
    JoystickButtonState joystate_up;
    JoystickButtonState joystate_right;
    JoystickButtonState joystate_left;

    enum ShopState
    {
        IDLE,               // waiting for user input
        POPUP_VEHICLE,      // we obviously poped a vehicle purchase window
        POPUP_TOOL,         // we popped a tool purchase window
        PREV_OUT,           // container animation moving right (intro)
        PREV_IN,            // container animation moving left (after entering new veh)

        NEXT_OUT,           // container animation moving left (intro)
        NEXT_IN,            // container animation moving right (after entering new veh)

        POPUP_CONGRATS,     // congrats screen after buying a veh/tool
    }
    /// <summary>
    /// Gates all input: only IDLE accepts navigation and purchase starts, the popup states accept
    /// only confirm or cancel, and the four slide states accept nothing until OnTweenDone returns
    /// to IDLE.
    /// </summary>
    private ShopState state;
    /// <summary>
    /// True when joystick navigation is on the tool row instead of the vehicle; left and right then
    /// move currentToolIdx rather than switching vehicles.
    /// </summary>
    private bool toolFocused;
    /// <summary>
    /// Cached by UpdateButtonStates so PurchaseVehicle can refuse a purchase without recomputing
    /// money, stars and ownership.
    /// </summary>
    private bool canBuyVehicle;

    private int currentVehicleIdx;
    /// <summary>
    /// Zero-based slot in the current tool row; slot i is the child named Tool(i+1) and the i-th id
    /// in possible_subtools.
    /// </summary>
    private int currentToolIdx;
    /// <summary>
    /// Index of the tool slot nearest the scroll view's reference point; UpdateButtonStates
    /// recomputes it from the live scroll position and it drives the scroller arrows.
    /// </summary>
    private int firstVisibleTool;

    DiggerTool currentVehicle, currentTool;
    Transform currentToolLine;
    /// <summary>
    /// Tracks where the tool bar was last tweened, so the per-frame UpdateButtonStates starts a
    /// slide only when the bar has to change side.
    /// </summary>
    bool isToolLineVisible = true;
    /// <summary>
    /// Set while a SpringPanel scroll runs and cleared by OnToolLineTweeningDone;
    /// SetFirstVisibleTool ignores calls while it is set.
    /// </summary>
    bool isToolLineTweening;
    public TextAsset db_tools;
    /// <summary>
    /// Vehicles first, then sub-tools, in the order Awake adds them; UpdateButtonStates indexes it
    /// directly with currentVehicleIdx and FindToolByID searches it for sub-tools.
    /// </summary>
    public List<DiggerTool> tools;
    bool hasCertificate;

    /// <summary>
    /// Chooses the data source: without a GUIController object the shop runs on its own and builds
    /// its catalogue from db_tools, otherwise it shares the tool list owned by GameGUI.
    /// </summary>
    void Awake()
    {
        GameObject gameGui = GameObject.Find("GUIController");

        if (gameGui == null)
        {
            // The standalone path loads its own translations because every label below comes from
            // Localization.Get.
            TextAsset textAsset = Resources.Load("interface/digger_translations") as TextAsset;
            bool ok = Localization.LoadCSV(textAsset);
            string[] knownLanguages = Localization.knownLanguages;

            // Default to English
            Localization.language = "English";
            tools = new List<DiggerTool>();

            // db_tools must hold a JSON object with Economy, Vehicles and Tools keys; a missing
            // key throws from the dictionary indexer.
            Dictionary<string, object> jsonDict = Json.Deserialize(db_tools.text) as Dictionary<string, object>;
            DiggerTool.ReadEconomy(jsonDict["Economy"] as Dictionary<string, object>);

            List<object> vehicles = jsonDict["Vehicles"] as List<object>;
            List<object> subtools = jsonDict["Tools"] as List<object>;
    
            // Vehicles are appended before sub-tools, which is what lets tools[0] to
            // tools[numVehicles-1] serve as the vehicle list.
            for (int i = 0; i < vehicles.Count; i++)
            {
                DiggerTool newTool = new DiggerTool(vehicles[i] as Dictionary<string, object>);
                tools.Add(newTool);
            }

            for (int i = 0; i < subtools.Count; i++)
            {
                DiggerTool newTool = new DiggerTool(subtools[i] as Dictionary<string, object>);
                tools.Add(newTool);
            }

            // Apply debug cheat so we have stuff
            Singleton<GameState>.Instance.money = 20000;
        }
        else
        {
            // Shares GameGUI's list instead of parsing the catalogue again.
            tools = Singleton<GameGUI>.Instance.tools;
        }
    }

    /// <summary>
    /// Shows the first vehicle and fills its labels before the first frame.
    /// </summary>
    void Start() 
    {
        currentVehicleIdx = 0;

        UpdateButtonStates();

        GameObject gameGui = GameObject.Find("GUIController");

        if (gameGui)
        {
            // Clears GameGUI's foreground overlay when the shop is entered from the game.
            Singleton<GameGUI>.Instance.forground = GameGUI.ForgroundGUI.NONE;
        }

        // Restores normal time so the Time.deltaTime-based turntable rotation in Update runs even
        // if the scene was entered with time scaled down.
        Time.timeScale = 1.0f;
    }

    // Returns the tool that is being focused at the center
    int FindCurrentTool()
    {
        if (currentToolLine == null)
            return 0;

        Vector3[] corners = scrollView.panel.worldCorners;
        Vector3 center = (corners[0] + corners[1]) * 0.5f;
        center += new Vector3(0.51692694f, 0.0f, 0.0f);
        float minDist = float.MaxValue;
        Transform closest = null;
        int closestIdx = -1;
        // Iterates by childCount but finds children by name, so the row must contain children
        // named Tool1 to ToolN; squared distances keep the same ordering without a square root.
        for (int i = 0; i < currentToolLine.childCount; i++)
        {
            Transform tool = currentToolLine.FindChild("Tool" + (i+1));
            float dist = Vector3.SqrMagnitude(tool.position - center);
            if (dist < minDist)
            {
                minDist = dist;
                closest = tool;
                closestIdx = i;
            }
        }

        return closestIdx;
    }

    /// <summary>
    /// Number of tool slots taken to fit on screen, from the aspect ratio: 1920x1080 gives 1.78 and
    /// 4, 1440x900 gives 1.6 and 3, 1280x1024 gives 1.25 and 2; 4:3 (1.333) is not below 1.33 and
    /// so gets 3.
    /// </summary>
    int GetMaxVisibleTools()
    {
        float ratio = (float)Screen.width / (float)Screen.height;

        if (ratio > 1.68)
            return 4;
        else if (ratio < 1.33)
            return 2;
        else
            return 3;
    }

    /// <summary>
    /// Callback for the SpringPanel started in CenterOn; it reopens SetFirstVisibleTool for the
    /// next scroll request.
    /// </summary>
    public void OnToolLineTweeningDone()
    {
        isToolLineTweening = false;
    }

    /// <summary>
    /// Scrolls the panel so target lands on panelCenter. Both points go into the panel's local
    /// space, their difference is dropped on axes the scroll view cannot move along, and the panel
    /// springs by the negative offset. A target 120 units right of the centre moves the panel 120
    /// units left.
    /// </summary>
    public void CenterOn(Transform target, Vector3 panelCenter)
    {
        Transform panelTrans = scrollView.panel.cachedTransform;

        Vector3 localTarget = panelTrans.InverseTransformPoint(target.position);
        Vector3 localPt = panelTrans.InverseTransformPoint(panelCenter);
        Vector3 localOffset = localTarget - localPt;

        if (!scrollView.canMoveHorizontally) localOffset.x = 0f;
        if (!scrollView.canMoveVertically) localOffset.y = 0f;
        localOffset.z = 0f;

        // Strength 8 sets how fast SpringPanel converges; registering onFinished here is what
        // clears isToolLineTweening.
        SpringPanel.Begin(scrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, 8.0f).onFinished = OnToolLineTweeningDone;
    }

    /// <summary>
    /// Scrolls so slot index (child Tool(index+1)) sits at the panel reference point, and records
    /// it right away, before the spring finishes.
    /// </summary>
    public void SetFirstVisibleTool(int index)
    {
        // Do not allow the user to spam the scroll buttons
        if (isToolLineTweening)
            return;
        
        isToolLineTweening = true;

        // These are the SCREEN coordinates of the scroll
        Vector3[] corners = scrollView.panel.worldCorners;
        Vector3 panelCenter = (corners[0] + corners[1]) * 0.5f;
        // Nearly the same offset as in FindCurrentTool, so the slot centred here is the one
        // measured as closest there.
        panelCenter += new Vector3(0.5169271f, 0f, 0f);

        Transform target = currentToolLine.FindChild("Tool"+(index+1));

        // Move the scroll view so that the target transform is lined up with the
        // center of the panel
        CenterOn(target, panelCenter);

        firstVisibleTool = index;
    }
    
    /// <summary>
    /// Rebuilds the whole shop view from state: vehicle arrows, labels and buy button, the active
    /// tool row with per-tool buy buttons, and the tool scroller arrows. Update calls it every
    /// frame, so each step must be cheap to repeat; tweens start only when a tracked flag changes.
    /// </summary>
    void UpdateButtonStates()
    {
        // Disable the button according to our index
        buttonPrev.gameObject.SetActive(currentVehicleIdx>0);
        // With numVehicles 5, Next is visible for indices 0 to 3 and hidden on 4.
        buttonNext.gameObject.SetActive(currentVehicleIdx<(numVehicles - 1));

        bool vehicleOwned = false;

        // Check if we can afford the vehicle
        hasCertificate = true;
        bool haveMoney = true;
        bool haveStars = true;

        // Relies on vehicles occupying the first numVehicles entries of tools.
        currentVehicle = tools[currentVehicleIdx];

        // Without a GameState instance the defaults above stay in place, so the vehicle counts as
        // affordable and unowned and the name, description and stars labels are left as they were.
        if (Singleton<GameState>.Instance)
        {
            vehicleOwned = Singleton<GameState>.Instance.tool_inventory.Contains(currentVehicle);

            hasCertificate = true;

            haveMoney = currentVehicle.price <= Singleton<GameState>.Instance.money;

            int starsNeeded = 0;
            if (Singleton<GameGUI>.Instance.StarsRecruiredToEnterLevels != null)
            {
                // home_base_level is one-based: a vehicle based at level 3 reads entry 2 of the
                // stars table.
                starsNeeded = Singleton<GameGUI>.Instance.StarsRecruiredToEnterLevels[currentVehicle.home_base_level - 1];
            }

            haveStars = starsNeeded <= Singleton<GameState>.Instance.num_stars;

            // Set the name
            string vehicleName = Localization.Get(currentVehicle.id+"_name");
            labelVehicleName.text = vehicleName;

            // Set the desc
            string vehicleDesc = Localization.Get(currentVehicle.id+"_desc");
            labelVehicleDesc.text = vehicleDesc;
            
            // The stars requirement panel (the label's parent) shows only when the player lacks
            // the stars.
            labelVehicleStarsNeeded.transform.parent.gameObject.SetActive(!haveStars);
            if (Singleton<GameGUI>.Instance.StarsRecruiredToEnterLevels != null)
            {
                labelVehicleStarsNeeded.text = starsNeeded.ToString();
            }
        }

        // Must have certificate + stars + money
        bool canBuy = hasCertificate && haveMoney && !vehicleOwned && haveStars;
        // Ownership also rules out buying; PurchaseVehicle reads this cached value.
        canBuyVehicle = canBuy;

        string ownedString = Localization.Get("btn_owned");
        string notAvailableString = Localization.Get("btn_no_vehicle");

        // The buy button and the Owned marker are mutually exclusive; PurchaseVehicle checks the
        // buy button's activeSelf to refuse owned vehicles.
        buttonBuyVehicle.gameObject.SetActive(!vehicleOwned);
        buttonVehicleOwned.SetActive(vehicleOwned);

        if (!vehicleOwned)
        {
            buttonBuyVehicle.enabled = canBuy;

            Transform buyIcon = buttonBuyVehicle.transform.FindChild("Icon");
            // Icon and price colour follow canBuy: buy icon and black price when buyable,
            // not-available icon and red price otherwise.
            buyIcon.GetComponent<UISprite>().spriteName = canBuy ? "icon_btn_buy" : "icon_btn_notavailable";
            buyIcon.GetComponent<UISprite>().MakePixelPerfect();
            UILabel priceLabel = buttonBuyVehicle.GetComponentInChildren<UILabel>();
            priceLabel.color = canBuy ? Color.black : Color.red;
            
            if (currentVehicle != null)
            {
                priceLabel.text = "" + currentVehicle.price;
            }

            buttonBuyVehicle.isEnabled = canBuy;
        }
        
        // Set other info
        labelVehicleWeight.text = ((int)currentVehicle.weight).ToString() + " " + Singleton<GameState>.Instance.TranslateString("kg");
        labelVehiclePower.text = ((int)currentVehicle.horsepower).ToString() + " " + Singleton<GameState>.Instance.TranslateString("horsepower");
        labelVehicleFuel.text = ((int)currentVehicle.fuel_capacity).ToString() + " " + Singleton<GameState>.Instance.TranslateString("litres");
        
        // Since we want one decimal accuracy, we multiply by 10, round, cast to int, then format.
        int cap10 = (int)(currentVehicle.max_load * 10.0f + 0.5f);
        // Uses the game culture's decimal separator, so a max_load of 2.46 gives cap10 = 25 and
        // shows as 2.5 or 2,5.
        string sep = Singleton<GameState>.Instance.GetCurrentCultureInfo().NumberFormat.NumberDecimalSeparator;
        labelVehicleCapacity.text = (cap10/10) + sep + (cap10%10) + " " + Singleton<GameState>.Instance.TranslateString("m3");
        
        // Reset so a vehicle without a matching row leaves currentToolLine null, which hides the
        // bar and the scroller arrows below.
        currentToolLine = null;

        // Make the right toolset visible
        for (int i=0; i<pivotToolLine.childCount; i++)
        {
            Transform child = pivotToolLine.GetChild(i);
            bool isCurrentToolLine = (currentVehicle != null && child.name == currentVehicle.id);
            child.gameObject.SetActive(isCurrentToolLine);
            if (isCurrentToolLine)
            {
                currentToolLine = child;
            }
        }

        // Slide up/Slide down the bar
        if (isToolLineVisible)
        {
            if (currentToolLine == null)
            {
                TweenPosition.Begin(pivotToolLineBG.gameObject, 0.1f, new Vector3(0.0f, -330.0f, 0.0f));
                isToolLineVisible = false;
            }
        }
        else
        {
            if (currentToolLine != null)
            {
                TweenPosition.Begin(pivotToolLineBG.gameObject, 0.1f, new Vector3(0.0f, 0.0f, 0.0f));
                isToolLineVisible = true;
            }
        }

        // INDIVIDUAL TOOLS
        if (currentVehicle != null && currentVehicle.possible_subtools != string.Empty)
        {
            string[] subtools = currentVehicle.possible_subtools.Split(',');

            for (int i=0; i<subtools.Length; i++)
            {
                DiggerTool equipment = DiggerTool.FindToolByID(subtools[i].Trim(), tools);

                if (equipment == null)
                    Debug.Log("failed to find tool "+subtools[i]);

                if (i < currentToolLine.childCount)
                {
                    Transform toolTransform = currentToolLine.FindChild("Tool"+(i+1));

                    toolTransform.GetComponent<UISprite>().color = Color.white;

                    toolTransform.gameObject.SetActive(true);

                    Transform child = toolTransform.Find("ToolName");
                    UILabel toolNameLabel = child.GetComponent<UILabel>();
                    string toolName = Localization.Get(equipment.id+"_name");
                    toolNameLabel.text = toolName;

                    child = toolTransform.Find("ToolDesc");
                    UILabel toolDescLabel = child.GetComponent<UILabel>();
                    string toolDesc = Localization.Get(equipment.id+"_desc");
                    toolDescLabel.text = toolDesc;
                                        
                    child = toolTransform.Find("Button_Buy");

                    Transform ownTransform = toolTransform.Find("Owned");

                    bool toolOwned = Singleton<GameState>.Instance.tool_inventory.Contains(equipment);

                    child.gameObject.SetActive(!toolOwned);
                    ownTransform.gameObject.SetActive(toolOwned);
                    
                    if (!toolOwned)
                    {
                        // Check if we can buy
                        haveMoney = equipment.price <= Singleton<GameState>.Instance.money;
                        // A tool can be bought only for an owned vehicle and with enough money;
                        // haveMoney is reused from the vehicle check and overwritten for each
                        // tool.
                        canBuy = hasCertificate && haveMoney && vehicleOwned && !toolOwned;
                        
                        UIButton buyButton = toolTransform.Find("Button_Buy").GetComponent<UIButton>();
                        buyButton.enabled = canBuy;

                        Transform buttonIcon = buyButton.transform.FindChild("Icon");
                        buttonIcon.GetComponent<UISprite>().spriteName = canBuy ? "icon_btn_buy" : "icon_btn_notavailable";
                        buttonIcon.GetComponent<UISprite>().MakePixelPerfect();

                        UILabel priceLabel = buyButton.GetComponentInChildren<UILabel>();

                        if (priceLabel != null)
                        {                            
                            priceLabel.color = canBuy ? Color.black : Color.red;
                            // Before the vehicle is owned, the price slot shows the btn_no_vehicle
                            // text instead of a price.
                            priceLabel.text = toolOwned ? ownedString : vehicleOwned ? "" + equipment.price : notAvailableString;
                        }
                    }
                }
            }
            
            // Hides slots left over when the vehicle has fewer sub-tools than the row has
            // children; with 3 ids and 5 children, the children at positions 3 and 4 go inactive.
            for (int i=subtools.Length; i < currentToolLine.childCount; i++)
            {
                Transform toolTransform = currentToolLine.GetChild(i);
                toolTransform.gameObject.SetActive(false);
            }
        }

        // SHOW/HIDE THE TOOL SCROLLER BUTTONS
        if (currentToolLine != null)
        {
            // Recomputed from the live scroll position each frame, and childCount counts hidden
            // slots too. With 6 slots and 4 visible, the previous arrow appears once the first
            // visible slot is above 0 and the next arrow while it is 0 or 1.
            firstVisibleTool = FindCurrentTool();

            buttonPrevTool.gameObject.SetActive(firstVisibleTool > 0);
            buttonNextTool.gameObject.SetActive(firstVisibleTool < (currentToolLine.childCount - GetMaxVisibleTools()));
        }
        else
        {
            buttonPrevTool.gameObject.SetActive(false);
            buttonNextTool.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Completes panel slides in two halves. In an OUT state the panel is off screen, so the index
    /// changes, the labels are rebuilt and the panel jumps to the opposite side before tweening
    /// back to posVehicleOrig; the IN states return to IDLE and reset the tool scroll.
    /// </summary>
    public void OnTweenDone()
    {
        switch (state)
        {
        case ShopState.PREV_OUT:
            // Changing the index only now, with the panel hidden, keeps the old vehicle's data on
            // screen during the outgoing half.
            currentVehicleIdx--;

            UpdateButtonStates();
            Vector3 newPos = posVehicleOrig;
            // Prev leaves to the right (+800) and re-enters from the left (-2048).
            newPos.x -= 2048.0f;
            pivotBGVehicleInfo.localPosition = newPos;
            state = ShopState.PREV_IN;

            TweenPosition tween = TweenPosition.Begin(pivotBGVehicleInfo.gameObject, transitionTime*0.5f, posVehicleOrig);
            tween.method = UITweener.Method.EaseOut;
            break;
        case ShopState.PREV_IN:
            state = ShopState.IDLE;
            if (currentToolLine)
            {
                // Scrolls back to the first slot when the remembered index no longer fits the new
                // row, or when every slot fits on screen anyway; a firstVisibleTool of 5 on a
                // 3-slot row resets to 0.
                if (firstVisibleTool > currentToolLine.childCount - 1 || firstVisibleTool < 0 || currentToolLine.childCount <= GetMaxVisibleTools())
                    SetFirstVisibleTool(0);
            }
            break;
        case ShopState.NEXT_OUT:
            currentVehicleIdx++;

            UpdateButtonStates();
            Vector3 newPos2 = posVehicleOrig;
            // Next mirrors Prev: it left at -2048 and re-enters from +800.
            newPos2.x += 800.0f;
            pivotBGVehicleInfo.localPosition = newPos2;
            state = ShopState.NEXT_IN;

            TweenPosition tween2 = TweenPosition.Begin(pivotBGVehicleInfo.gameObject, transitionTime*0.5f, posVehicleOrig);
            tween2.method = UITweener.Method.EaseOut;
            break;
        case ShopState.NEXT_IN:
            state = ShopState.IDLE;
            if (currentToolLine)
            {
                if (firstVisibleTool > currentToolLine.childCount - 1 || firstVisibleTool < 0 || currentToolLine.childCount <= GetMaxVisibleTools())
                    SetFirstVisibleTool(0);
            }
            break;
        }
    }

    /// <summary>
    /// Moves the main camera to vehicle idx (child Vehicle(idx+1)) over the full transitionTime,
    /// alongside the two half-length panel tweens. The default view is 10 units back and 2 units
    /// above the vehicle; a CamPivot child overrides it.
    /// </summary>
    void TransitionTo(int idx)
    {
        Transform vehicle = transform.Find("Vehicle" + (idx+1));
        Vector3 camPosition = vehicle.position;
        camPosition.z -= 10.0f;
        camPosition.y += 2.0f;

        Transform camPivot = vehicle.Find("CamPivot");

        if (camPivot)
        {
            camPosition = camPivot.position;
        }

        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", camPosition, "time", transitionTime));
    }

    /// <summary>
    /// Starts the first half of a move to the previous vehicle. It does nothing unless IDLE and not
    /// already on the first vehicle; PREV_OUT then blocks further input until OnTweenDone finishes
    /// both halves.
    /// </summary>
    public void Prev()
    {
        if (state != ShopState.IDLE)
        {   
            return;
        }

        if (currentVehicleIdx <= 0)
        {
            return;
        }

        // Captured here so OnTweenDone can tween back to the exact rest position.
        posVehicleOrig = pivotBGVehicleInfo.localPosition;

         
        Vector3 newPos = posVehicleOrig;
        newPos.x += 800.0f;

        state = ShopState.PREV_OUT;
        TweenPosition tween = TweenPosition.Begin(pivotBGVehicleInfo.gameObject, transitionTime*0.5f, newPos);
        tween.method = UITweener.Method.EaseOut;
        // OnTweenDone advances the PREV_OUT and PREV_IN sequence.
        tween.SetOnFinished(this.OnTweenDone);

        TransitionTo(currentVehicleIdx - 1);
    }

    /// <summary>
    /// Counterpart of Prev for the next vehicle; it slides left with EaseIn rather than right with
    /// EaseOut.
    /// </summary>
    public void Next()
    {
        if (state != ShopState.IDLE)
        {	
            return;
        }

        if (currentVehicleIdx >= (numVehicles - 1))
        {
            return;
        }

        posVehicleOrig = pivotBGVehicleInfo.localPosition;
         
        Vector3 newPos = posVehicleOrig;
        newPos.x -= 2048.0f;

        state = ShopState.NEXT_OUT;
        TweenPosition tween = TweenPosition.Begin(pivotBGVehicleInfo.gameObject, transitionTime*0.5f, newPos);
        tween.method = UITweener.Method.EaseIn;
        tween.SetOnFinished(this.OnTweenDone);

        TransitionTo(currentVehicleIdx + 1);
    }

    /// <summary>
    /// Scrolls the tool row one slot right while slots remain beyond the visible ones; with 6 slots
    /// and 4 visible it stops at first slot 2. SetFirstVisibleTool drops the request while a scroll
    /// is still running.
    /// </summary>
    public void NextTool()
    {
        int newFirstTool = firstVisibleTool;

        if (newFirstTool < (currentToolLine.childCount - GetMaxVisibleTools()))
        {
            newFirstTool++;
            SetFirstVisibleTool(newFirstTool);
        }
    }

    /// <summary>
    /// Scrolls one slot left, stopping at slot 0.
    /// </summary>
    public void PrevTool()
    {
        int newFirstTool = firstVisibleTool;

        if (newFirstTool > 0)
        {
            newFirstTool--;
            SetFirstVisibleTool(newFirstTool);
        }
    }

    // Vehicle purchase
    public void PurchaseVehicle()
    {
        // All three guards must pass: an idle shop, a visible buy button (so the vehicle is not
        // owned) and the cached canBuyVehicle from UpdateButtonStates.
        if (state != ShopState.IDLE)
        {
            return;
        }

        if (!buttonBuyVehicle.gameObject.activeSelf)
        {
            return;
        }

        if (!canBuyVehicle)
        {
            return;
        }

        // purchase_text is a format string that takes the localized name as {0} and the price as
        // {1}.
        string defaultText = Localization.Get("purchase_text");
        string toolName = Localization.Get(currentVehicle.id+"_name");
        labelPopupText.text = string.Format(defaultText, toolName, currentVehicle.price.ToString());

        // The answer then arrives through PurchaseConfirmed or PurchaseCancelled, from the popup
        // buttons or the joystick handling in Update.
        state = ShopState.POPUP_VEHICLE;
        objPopup.SetActive(true);
    }

    // Sub-tool purchase
    public void PurchaseTool()
    {
        // Only starts from IDLE.
        if (state != ShopState.IDLE)
            return;

        // When called from a buy button click, UIButton.current is that button and the loop finds
        // which Tool(i+1) slot owns it; when no button is current, currentToolIdx keeps the slot
        // chosen with the joystick.
        if (UIButton.current)
        {
            int i = 0;

            for (i=0; i<currentToolLine.childCount; i++)
            {
                Transform child = currentToolLine.Find("Tool"+(i+1));

                if (child.Find("Button_Buy").gameObject == UIButton.current.gameObject)
                {
                    break;
                }
            }

            Debug.Log("Clicked tool num "+i);
            currentToolIdx = i;
        }
        
        if (currentVehicle == null)
            return;

        // The slot index doubles as the index into possible_subtools, matching how
        // UpdateButtonStates filled the slots.
        string[] subtools = currentVehicle.possible_subtools.Split(',');
        currentTool = DiggerTool.FindToolByID(subtools[currentToolIdx].Trim(), tools);

        string defaultText = Localization.Get("purchase_text");
        string toolName = Localization.Get(currentTool.id+"_name");

        labelPopupText.text = string.Format(defaultText, toolName, currentTool.price.ToString());

        state = ShopState.POPUP_TOOL;
        objPopup.SetActive(true);
    }

    /// <summary>
    /// These getters truncate the stat to int and return 0 when no vehicle is selected; capacity is
    /// truncated here, unlike the rounded one-decimal label.
    /// </summary>
    public int GetCurrentVehicleStat_Fuel()
    {
        return currentVehicle != null?(int)currentVehicle.fuel_capacity:0;
    }

    public int GetCurrentVehicleStat_Power()
    {
        return currentVehicle != null?(int)currentVehicle.horsepower:0;
    }

    public int GetCurrentVehicleStat_Weight()
    {
        return currentVehicle != null?(int)currentVehicle.weight:0;
    }

    public int GetCurrentVehicleStat_Capacity()
    {
        return currentVehicle != null?(int)currentVehicle.max_load:0;
    }

    /// <summary>
    /// Empty string when no vehicle is selected, otherwise the localized name.
    /// </summary>
    public string GetCurrentVehicleName()
    {
        if (currentVehicle == null)
            return string.Empty;

        return Localization.Get(currentVehicle.id+"_name");
    }

    /// <summary>
    /// Completes whichever purchase the popup was opened for. The vehicle branch moves state to
    /// POPUP_CONGRATS, so the tool branch below cannot also run in the same call; afterwards the
    /// view is rebuilt so ownership and prices update.
    /// </summary>
    public void PurchaseConfirmed()
    {
        if (state == ShopState.POPUP_VEHICLE)
        {   
            // Adjust money and add to tool inventory
            Singleton<GameState>.Instance.money -= currentVehicle.price;
            Singleton<GameState>.Instance.tool_inventory.Add(currentVehicle);

            // Add all comes_with tools as well
            int countComesWithTools = 0;
            // comes_with_subtools is a comma separated id list; each listed tool joins the
            // inventory at no charge, and the count decides below whether tool achievements are
            // checked.
            if (currentVehicle.comes_with_subtools != string.Empty)
            {
                string[] toolsToAcquire = currentVehicle.comes_with_subtools.Split(',');

                for (int i=0; i<toolsToAcquire.Length; i++)
                {
                    DiggerTool tool = DiggerTool.FindToolByID(toolsToAcquire[i].Trim(), tools);
                    Singleton<GameState>.Instance.tool_inventory.Add(tool);

                    countComesWithTools++;
                }
            }
            
            // Switch popups
            Transform vehicleImage = objPopupCongrats.transform.Find("Window/Clipboard/VehicleImage");
            // The image resource path is built from the vehicle id.
            vehicleImage.GetComponent<UITexture>().mainTexture = Resources.Load<Texture>("Interface/GUI_v2/sales_vehicle_"+currentVehicle.id);
            
            // Swaps the confirm popup for the congratulations popup; PurchaseViewed later returns
            // to IDLE.
            state = ShopState.POPUP_CONGRATS;
            objPopupCongrats.SetActive(true);
            objPopup.SetActive(false);                        

            // Check achievements
            int vehiclesOwned_SUVs = Singleton<GameState>.Instance.GetNumAcquiredToolsOrVehicles(true, "_");

            // Each achievement fires only when a count equals its threshold exactly, right after
            // the purchase that reaches it.
            if (vehiclesOwned_SUVs == 2)
                Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.VEHICLETOOLS_FIVE_NORMAL_VEHICLES);

            if (vehiclesOwned_SUVs == 12)
                Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.VEHICLETOOLS_ALL_VEHICLES);

            int vehiclesOwned_Small = Singleton<GameState>.Instance.GetNumAcquiredToolsOrVehicles(true, "_s");

            if (vehiclesOwned_Small == 2)
                Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.VEHICLETOOLS_ALL_SMALL_VEHICLES);

            int vehiclesOwned_Medium = Singleton<GameState>.Instance.GetNumAcquiredToolsOrVehicles(true, "_m");

            if (vehiclesOwned_Medium == 4)
                Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.VEHICLETOOLS_ALL_MEDIUM_VEHICLES);

            int vehiclesOwned_Large = Singleton<GameState>.Instance.GetNumAcquiredToolsOrVehicles(true, "_l");

            if (vehiclesOwned_Large == 3)
                Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.VEHICLETOOLS_ALL_BIG_VEHICLES);

            // Bundled tools can raise the tool count too, so the tool achievements are checked
            // here with the same thresholds as in the tool purchase branch.
            if (countComesWithTools > 0)
            {
                int toolsOwnedBulk = Singleton<GameState>.Instance.GetNumAcquiredToolsOrVehicles(false, "_");
                if (toolsOwnedBulk == 6)
                    Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.VEHICLETOOLS_FIVE_NORMAL_SUBTOOLS);

                if (toolsOwnedBulk == 10 || toolsOwnedBulk == 11) // 10 regular tools, and one steel bucket
                    Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.VEHICLETOOLS_ALL_REGULAR_SUBTOOLS);

                if (toolsOwnedBulk == 15)
                    Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.VEHICLETOOLS_ALL_SUBTOOLS);
            }
        }

        // Tool purchase: charge, add, close the popup and return straight to IDLE without a
        // congratulations screen.
        if (state == ShopState.POPUP_TOOL)
        {
            Singleton<GameState>.Instance.money -= currentTool.price;
            Singleton<GameState>.Instance.tool_inventory.Add(currentTool);
            state = ShopState.IDLE;
            objPopup.SetActive(false);

            // Check achievements
            int toolsOwned = Singleton<GameState>.Instance.GetNumAcquiredToolsOrVehicles(false, "_");
            if (toolsOwned == 6)
                Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.VEHICLETOOLS_FIVE_NORMAL_SUBTOOLS);

            if (toolsOwned == 10 || toolsOwned == 11) // 10 regular tools, and one steel bucket
                Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.VEHICLETOOLS_ALL_REGULAR_SUBTOOLS);

            if (toolsOwned == 15)
                Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.VEHICLETOOLS_ALL_SUBTOOLS);
        }

        UpdateButtonStates();
    }

    /// <summary>
    /// Closes the confirm popup without touching money or inventory.
    /// </summary>
    public void PurchaseCancelled()
    {
        state = ShopState.IDLE;
        objPopup.SetActive(false);
    }

    /// <summary>
    /// Dismisses the congratulations popup shown after a vehicle purchase.
    /// </summary>
    public void PurchaseViewed()
    {
        state = ShopState.IDLE;
        objPopupCongrats.SetActive(false);
    }

    /// <summary>
    /// Leaves the shop only when running inside the game: GameGUI starts loading the level map and
    /// the Empty scene is loaded; standalone, it only logs.
    /// </summary>
    public void Quit()
    {
        Debug.Log("quit");

        GameObject gameGui = GameObject.Find("GUIController");

        if (gameGui != null)
        {
            GameGUI gui = gameGui.GetComponent<GameGUI>();
            gui.BackgroundLoadLevelMap();
            Application.LoadLevel("Empty");
        }
    }

    /// <summary>
    /// Moves the joystick highlight to slot idx and sets currentTool to its sub-tool. Passing -1
    /// matches no child (Tool0), which clears every highlight and leaves currentTool unchanged.
    /// </summary>
    void SetCurrentTool(int idx)
    {
        for (int i=0; i<currentToolLine.childCount; i++)
        {
            Transform child = currentToolLine.GetChild(i);

            bool isCurrentTool = child.name == "Tool"+(idx+1);

            Transform buyTransform = child.Find("Button_Buy").Find("Highlight");

            if (buyTransform)
                buyTransform.gameObject.SetActive(isCurrentTool);

            if (isCurrentTool)
            {
                string[] subtools = currentVehicle.possible_subtools.Split(',');
                currentTool = DiggerTool.FindToolByID(subtools[idx].Trim(), tools);
            }
        }
    }

    /// <summary>
    /// Each frame it rebuilds the view, spins the shown vehicle, acts on input sampled last frame,
    /// then samples new input. The handling order matters because handlers change state within the
    /// frame.
    /// </summary>
    void Update()
    {
        UpdateButtonStates();

        Transform vehicle = transform.Find("Vehicle" + (currentVehicleIdx+1));
        Transform rot = vehicle.Find("RotPivot");
        // Turntable spin of 50 degrees per second around Y, independent of frame rate.
        rot.Rotate(0.0f, Time.deltaTime*50.0f, 0.0f);

        if (state == ShopState.IDLE)
        {
            if (toolFocused)
            {
                if (joystate_up == JoystickButtonState.PRESSED)
                {
                    Debug.Log("VEHICLE");
                    state = ShopState.IDLE;
                    toolFocused = false;
                    SetCurrentTool(-1);
                }

                if (joystate_left == JoystickButtonState.PRESSED)
                {
                    if (currentToolIdx > 0)
                    {
                        currentToolIdx--;
                        SetCurrentTool(currentToolIdx);
                    }
                }

                if (joystate_right == JoystickButtonState.PRESSED)
                {
                    if (currentToolIdx < currentToolLine.childCount-1)
                    {
                        currentToolIdx++;
                        SetCurrentTool(currentToolIdx);
                    }
                }

                if (joystate_ok == JoystickButtonState.PRESSED)
                {
                    // Consumed before PurchaseTool switches to POPUP_TOOL, so the popup block
                    // further down cannot see the same press and confirm at once.
                    joystate_ok = JoystickButtonState.STILL_DOWN;
                    UIButton toolBuyButton = currentToolLine.Find("Tool"+(currentToolIdx+1)+"/Button_Buy").GetComponent<UIButton>();
                    // Buys only when the slot's button is shown (not owned) and enabled.
                    if (toolBuyButton.gameObject.activeInHierarchy && toolBuyButton.isEnabled)
                        PurchaseTool();
                }
            }
            else
            {
                if (joystate_down == JoystickButtonState.PRESSED && currentToolLine)
                {
                    toolFocused = true;
                    // Entering the tool row starts at the left-most visible slot.
                    currentToolIdx = firstVisibleTool;
                    SetCurrentTool(currentToolIdx);
                }

                if (joystate_left == JoystickButtonState.PRESSED)
                {
                    Prev();
                }

                if (joystate_right == JoystickButtonState.PRESSED)
                {
                    Next();
                }

                if (joystate_ok == JoystickButtonState.PRESSED)
                {
                    // Consumed before PurchaseVehicle opens POPUP_VEHICLE, for the same reason as
                    // in the tool branch.
                    joystate_ok = JoystickButtonState.STILL_DOWN;
                    PurchaseVehicle();
                }

                if (joystate_back == JoystickButtonState.PRESSED)
                {
                    Quit();
                }
            }
        }

        // Checked before the popup block below, so a confirm that opens this screen in the same
        // frame cannot also dismiss it.
        if (state == ShopState.POPUP_CONGRATS)
        {
            if (joystate_back == JoystickButtonState.PRESSED || joystate_ok == JoystickButtonState.PRESSED)
            {
                PurchaseViewed();
            }
        }

        if (state == ShopState.POPUP_VEHICLE || state == ShopState.POPUP_TOOL)
        {
            if (joystate_back == JoystickButtonState.PRESSED)
            {
                PurchaseCancelled();
            }
            
            if (joystate_ok == JoystickButtonState.PRESSED)
            {
                PurchaseConfirmed();
            }
        }

        // Reset joystick from previous frame
        joystate_back = JoystickButtonState.NOT_PRESSED;
        joystate_ok = JoystickButtonState.NOT_PRESSED;

        // Check for joystick movement
        if (joystate_down == JoystickButtonState.PRESSED)
        {
            joystate_down = JoystickButtonState.STILL_DOWN; // won't do anything for 1 frame
        }

        if (joystate_up == JoystickButtonState.PRESSED)
        {
            joystate_up = JoystickButtonState.STILL_DOWN; // won't do anything for 1 frame
        }
        
        if (joystate_right == JoystickButtonState.PRESSED)
        {
            joystate_right = JoystickButtonState.STILL_DOWN; // won't do anything for 1 frame
        }
        
        if (joystate_left == JoystickButtonState.PRESSED)
        {
            joystate_left = JoystickButtonState.STILL_DOWN; // won't do anything for 1 frame
        }
        
        // Buttons use GetKeyDown, which is true only on the frame of the press; back accepts
        // either of two joystick buttons.
        joystate_back = (Input.GetKeyDown(KeyCode.JoystickButton6) || Input.GetKeyDown(KeyCode.JoystickButton1)) ? JoystickButtonState.PRESSED : JoystickButtonState.NOT_PRESSED;
        joystate_ok = (Input.GetKeyDown(KeyCode.JoystickButton0)) ? JoystickButtonState.PRESSED : JoystickButtonState.NOT_PRESSED;
        
        // Axes turn into presses with a 0.3 dead zone: a press registers only from NOT_PRESSED,
        // and after its one PRESSED frame the direction stays STILL_DOWN until both axes return
        // inside the dead zone. Down is MenuY below -0.3 or MenuYAlt above 0.3, so the two
        // vertical axes have opposite sign conventions.
        if (joystate_down == JoystickButtonState.NOT_PRESSED)
        {
            if (Input.GetAxis("MenuY") < -0.3f || Input.GetAxis("MenuYAlt") > 0.3f)
            {
                joystate_down = JoystickButtonState.PRESSED;
            }
        }
        else
        {
            joystate_down = (Input.GetAxis("MenuY") > -0.3f && Input.GetAxis("MenuYAlt") < 0.3f) ? JoystickButtonState.NOT_PRESSED : JoystickButtonState.STILL_DOWN;
        }
        
        if (joystate_up == JoystickButtonState.NOT_PRESSED)
        {
            if (Input.GetAxis("MenuY") > 0.3f || Input.GetAxis("MenuYAlt") < -0.3f)
            {
                joystate_up = JoystickButtonState.PRESSED;
            }
        }
        else
        {
            joystate_up = (Input.GetAxis("MenuY") < 0.3f && Input.GetAxis("MenuYAlt") > -0.3f ) ? JoystickButtonState.NOT_PRESSED : JoystickButtonState.STILL_DOWN;
        }
        
        // The horizontal axes share a sign: right is either axis above 0.3, left is either below
        // -0.3.
        if (joystate_right == JoystickButtonState.NOT_PRESSED)
        {
            if (Input.GetAxis("MenuX") > 0.3f || Input.GetAxis("MenuXAlt") > 0.3f)
            {
                joystate_right = JoystickButtonState.PRESSED;
            }
        }
        else
        {
            joystate_right = (Input.GetAxis("MenuX") < 0.3f && Input.GetAxis("MenuXAlt") < 0.3f ) ? JoystickButtonState.NOT_PRESSED : JoystickButtonState.STILL_DOWN;
        }
        
        if (joystate_left == JoystickButtonState.NOT_PRESSED)
        {
            if (Input.GetAxis("MenuX") < -0.3f || Input.GetAxis("MenuXAlt") < -0.3f)
            {
                joystate_left = JoystickButtonState.PRESSED;
            }
        }
        else
        {
            joystate_left = (Input.GetAxis("MenuX") > -0.3f && Input.GetAxis("MenuXAlt") > -0.3f) ? JoystickButtonState.NOT_PRESSED : JoystickButtonState.STILL_DOWN;
        }
    }
}
