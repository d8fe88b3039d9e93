// "Shop", the showroom: the Shop object with Vehicle1..N (each with RotPivot and CamPivot) that the main camera
// moves between, and the shop's NGUI root: the sliding vehicle info panel, the tool strip (a child per vehicle id
// with tools, holding Tool1..N), the buttons wired to Shop's methods and the purchase and congratulation popups.
using System.Collections.Generic;
using UnityEngine;
using Kind = ChangeLabelOnPlayerCard.PlayerInfo;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterShop()
        {
            Engine.RegisterScene("Shop", ShopScene);
        }

        static void ShopScene()
        {
            List<Dictionary<string, object>> vehicles = Build.JsonList("db_tools", "Vehicles");
            GameObject showroom = new GameObject("Shop");
            Shop shop = showroom.AddComponent<Shop>();
            shop.db_tools = Resources.Load<TextAsset>("db_tools");
            // The count and the Vehicle1..N children come from the same list, so they always
            // agree; numbering starts at 1.
            shop.numVehicles = vehicles.Count;
            shop.transitionTime = 1f;
            for (int i = 1; i <= vehicles.Count; i++)
            {
                // Vehicles stand 30 units apart along x: Vehicle1 at 0, Vehicle3 at 60.
                GameObject vehicle = Build.Child(showroom, "Vehicle" + i, new Vector3(30f * (i - 1), 0f, 0f));
                Build.Child(vehicle, "RotPivot");
                Build.Child(vehicle, "CamPivot", new Vector3(0f, 3f, -12f));
            }
            // This is the same point as Vehicle1's CamPivot, so the camera starts on the first
            // vehicle.
            GameObject camera = Build.Child(null, "Main Camera", new Vector3(0f, 3f, -12f));
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            // NGUI's UIRoot scales its pixels to 2 world units a screen height (Shop's tool-strip offsets are world units).
            GameObject root = Build.Child(null, "ShopGUI");
            // Screen.height is read once, when the scene is built; at a screen height of 1080 one
            // pixel is 2/1080, about 0.00185 units.
            root.transform.localScale = Vector3.one * (2f / Screen.height);
            shop.buttonPrev = Build.Button(root, "Prev", shop, "Prev");
            shop.buttonNext = Build.Button(root, "Next", shop, "Next");
            Build.Button(root, "Quit", shop, "Quit");

            GameObject info = Build.Child(root, "VehicleInfo", new Vector3(-500f, 150f, 0f));
            shop.pivotBGVehicleInfo = info.transform;
            shop.labelVehicleName = Build.Label(info, "Name", "");
            shop.labelVehicleDesc = Build.Label(info, "Desc", "");
            shop.labelVehicleWeight = Build.Label(info, "Weight", "");
            shop.labelVehiclePower = Build.Label(info, "Power", "");
            shop.labelVehicleFuel = Build.Label(info, "Fuel", "");
            shop.labelVehicleCapacity = Build.Label(info, "Capacity", "");
            // The Stars label is a child of the StarsNeeded text, so hiding the text hides it too.
            shop.labelVehicleStarsNeeded = Build.Label(Build.Text(info, "StarsNeeded", "shop_stars_needed").gameObject, "Stars", "");
            shop.buttonBuyVehicle = BuyButton(info, "PurchaseVehicle", shop, "PurchaseVehicle");
            shop.buttonVehicleOwned = Build.Text(info, "Owned", "btn_owned").gameObject;

            GameObject toolLineBG = Build.Child(root, "ToolLineBG");
            shop.pivotToolLineBG = toolLineBG.transform;
            shop.buttonPrevTool = Build.Button(toolLineBG, "PrevTool", shop, "PrevTool");
            shop.buttonNextTool = Build.Button(toolLineBG, "NextTool", shop, "NextTool");
            GameObject scroll = Build.Child(toolLineBG, "ScrollView", new Vector3(0f, -380f, 0f));
            // The clip is 1800 pixels wide and centred, so its left edge is at x = -900.
            scroll.AddComponent<UIPanel>().clipSize = new Vector2(1800f, 300f);
            shop.scrollView = scroll.AddComponent<UIScrollView>();
            shop.scrollView.canMoveVertically = false;
            GameObject toolLine = Build.Child(scroll, "ToolLine");
            shop.pivotToolLine = toolLine.transform;
            foreach (Dictionary<string, object> vehicle in vehicles)
            {
                string subtools = vehicle.ContainsKey("possible_subtools") ? (string)vehicle["possible_subtools"] : "";
                // A vehicle with no possible_subtools, or an empty one, gets no line, so no child
                // carries its id.
                if (subtools == "")
                {
                    continue;
                }
                // Every vehicle with tools needs an id stored as a JSON string; a missing key or a
                // number throws here.
                GameObject line = Build.Child(toolLine, (string)vehicle["id"]);
                // There is one tool per comma-separated entry: "a,b,c" gives Tool1 to Tool3, and
                // an empty entry still gets a slot. Tools are 450 apart: Tool1 is at -621, Tool2
                // at -171.
                for (int i = 0; i < subtools.Split(',').Length; i++)
                {
                    // The first visible slot sits 279 pixels (Shop's 0.517 world units) right of the window's left edge.
                    GameObject tool = Build.Child(line, "Tool" + (i + 1), new Vector3(-621f + 450f * i, 0f, 0f));
                    tool.AddComponent<UISprite>();
                    Build.Label(tool, "ToolName", "");
                    Build.Label(tool, "ToolDesc", "");
                    Build.Text(tool, "Owned", "btn_owned");
                    // This finds the child that BuyButton names Highlight; renaming it there makes
                    // Find return null and this line throw.
                    BuyButton(tool, "Button_Buy", shop, "PurchaseTool").transform.Find("Highlight").gameObject.SetActive(false);
                }
            }

            shop.objPopup = Build.Child(root, "PopupPurchase");
            shop.labelPopupText = Build.Label(shop.objPopup, "Text", "");
            Build.Button(shop.objPopup, "PurchaseConfirmed", shop, "PurchaseConfirmed");
            Build.Button(shop.objPopup, "PurchaseCancelled", shop, "PurchaseCancelled");
            // The popup is hidden after its children are built, so the scene opens with no popup
            // showing.
            shop.objPopup.SetActive(false);
            shop.objPopupCongrats = Build.Child(root, "PopupCongrats");
            GameObject clipboard = Build.Child(Build.Child(shop.objPopupCongrats, "Window"), "Clipboard");
            Build.Child(clipboard, "VehicleImage").AddComponent<UITexture>();
            Build.Text(clipboard, "Congrats", "shop_congrats");
            foreach (Kind kind in new[] { Kind.ShopVehicleName, Kind.ShopVehicleWeight, Kind.ShopVehiclePower, Kind.ShopVehicleFuel, Kind.ShopVehicleCapacity })
            {
                Info(clipboard, kind.ToString(), kind);
            }
            Build.Button(shop.objPopupCongrats, "PurchaseViewed", shop, "PurchaseViewed");
            shop.objPopupCongrats.SetActive(false);
        }

        /// <summary>A buy button as Shop reads it: an Icon sprite, a Highlight and the price label.</summary>
        static UIButton BuyButton(GameObject parent, string name, Shop shop, string method)
        {
            UIButton button = Build.Button(parent, name, shop, method);
            Build.Child(button.gameObject, "Icon").AddComponent<UISprite>();
            Build.Child(button.gameObject, "Highlight");
            Build.Label(button.gameObject, "Price", "");
            return button;
        }
    }
}
