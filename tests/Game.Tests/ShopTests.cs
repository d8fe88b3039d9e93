// J9, the shop, from the start: a new player opens the shop from the map, buys a vehicle (with its bundled tool)
// and a tool for it, is refused what the code refuses, and finds it all again after quitting and restarting.
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.MenuTests;

namespace Game.Tests
{
    public class ShopTests
    {
        const string UI = "UI Root/Camera/";

        /// <summary>The first profile card (a new player, or the saved one loaded), then the map's shop button.</summary>
        static readonly string ToShop = NewProfile(1) + "\nclick " + UI + "LevelMap/Background/btn_Shop\nframes 5";

        [Fact]
        public void J9_BuyAVehicleWithItsToolAndATool_RefusalsAndTheyLast()
        {
            TestGame game = new TestGame();
            // Next: Excavator S. Its tools need the vehicle first: the click is refused.
            game.Run(ToShop + "\nclick ShopGUI/Next\nframes 60\nclick ShopGUI/ToolLineBG/ScrollView/ToolLine/excavator_s/Tool2/Button_Buy\nframes 1");
            Assert.Equal("IDLE", game.Get("Shop", "Shop.state"));
            game.Run("click ShopGUI/VehicleInfo/PurchaseVehicle\nframes 1");
            Assert.Equal("Buy Excavator S for 9000?", game.Get("ShopGUI/PopupPurchase/Text", "UILabel.text"));
            game.Run("click ShopGUI/PopupPurchase/PurchaseConfirmed\nframes 1");
            Assert.Equal("EXCAVATOR S", game.Get("ShopGUI/PopupCongrats/Window/Clipboard/ShopVehicleName", "UILabel.text"));
            game.Run("click ShopGUI/PopupCongrats/PurchaseViewed\nclick ShopGUI/ToolLineBG/ScrollView/ToolLine/excavator_s/Tool2/Button_Buy\nframes 1\n"
                + "click ShopGUI/PopupPurchase/PurchaseConfirmed\nframes 1");
            // The pad: down focuses the tool strip at its first tool, owned (bundled): OK there is refused.
            game.Run("axis MenuY -1\nframes 2\naxis MenuY 0\nkey JoystickButton0\nframes 2");
            Assert.Equal(("True", "IDLE"), (game.Get("Shop", "Shop.toolFocused"), game.Get("Shop", "Shop.state")));
            // Next: Bulldozer S for 8000 with 100 left: refused.
            game.Run("click ShopGUI/Next\nframes 60\nclick ShopGUI/VehicleInfo/PurchaseVehicle\nframes 1");
            Assert.Equal(("IDLE", "Bulldozer S"), (game.Get("Shop", "Shop.state"), game.Get("ShopGUI/VehicleInfo/Name", "UILabel.text")));
            game.Run("click ShopGUI/Quit\nframes 3");
            Assert.Equal("Map", game.Get("GUIController", "GameGUI.background"));
            // Bought: the S5 briefing lists the Excavator S as owned (J7: not before).
            game.Run("click " + UI + "LevelMap/Scroll View/World_S/MISSION_S5\nframes 2");
            Assert.Equal("True", game.Get(UI + "JobBriefing/Background/VehicleSet1/Spot1/Excavator S/Acquired", "UISprite.enabled"));

            game = game.Restart();
            game.Run(ToShop + "\nclick ShopGUI/Next\nframes 60");
            Assert.Equal(100, GameState.Instance.money);
            Assert.Equal(new[] { "excavator_xs", "bucket_xs_general", "excavator_s", "bucket_s_general", "bucket_s_wide" }, GameState.Instance.tool_inventory.Select(t => t.id));
            Assert.Contains("ShopGUI/VehicleInfo/Owned: Owned", game.Run("show"));
            Assert.True(TestGame.Achieved(AchievementID.VEHICLETOOLS_FIVE_NORMAL_VEHICLES));
            Assert.Empty(Engine.Errors);
        }
    }
}
