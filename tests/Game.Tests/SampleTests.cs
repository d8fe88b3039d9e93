// The helpers and samples (J26-J29) in the host's sample scenes: text decals, mesh combining, the NGUI
// inventory example and the prototype job board.
using System.Linq;
using System.Text;
using Host;
using UnityEngine;
using Xunit;
using static Game.Tests.MenuTests;

namespace Game.Tests
{
    /// <summary>
    /// Reuses MenuTests' NewProfile and StartJob through the static import; each test builds its
    /// own TestGame and loads one sample scene by name.
    /// </summary>
    public class SampleTests
    {
        const string UI = "UI Root/Camera/";

        [Fact]
        public void MachinesCarryTheLoadedProfilesCompanyName()
        {
            TestGame game = new TestGame();
            // Registered before the profile and job are started, so the cab decal draws its text
            // from the marked atlas, which DrawnText then decodes.
            Engine.RegisterResource("fonts/decal_font", MarkedAtlas());
            string decal = "XSmall_Excavator_Root/Excavator/Cab/CompanyName";
            game.Run(NewProfile(1, "Acme Digging") + "\n" + StartJob("World_S/MISSION_S1"));
            Assert.Equal("Acme Digging", DrawnText(decal));
            // Quits to the map and main menu, then starts the same job on slot 2 under another
            // name: the decal must follow the profile now loaded.
            game.Run("key Escape\nframes 2\nclick " + UI + "PauseGame/Background/btn_QuitJob\nframes 2\nclick " + UI + "ConfirmQuitJob/Background/btn_Yes\nframes 2\n"
                + "click " + UI + "LevelMap/Background/btn_Quit\nframes 2\n" + NewProfile(2, "Big Holes") + "\n" + StartJob("World_S/MISSION_S1"));
            Assert.Equal("Big Holes", DrawnText(decal));
            game.Run("load TextDecals\nframes 1");
            Assert.Equal("NO ENTRY", DrawnText("DoorDecal"));
            Assert.Empty(Engine.Errors);
        }

        /// <summary>The decal font's atlas, marked: each cell's left column holds its cell number in red, the rest is clear.</summary>
        static Texture2D MarkedAtlas()
        {
            Texture2D atlas = new Texture2D(64, 64);
            // Integer division gives 6 by 6 pixel cells (64 / 10), so 60 of the 64 columns and
            // rows are used and the last 4 stay clear.
            int cells = 10, cellWidth = atlas.width / cells, cellHeight = atlas.height / cells;
            // A new Color array is all zeros, so every unmarked pixel has alpha 0, which DrawnText
            // skips as no mark.
            atlas.SetPixels(new Color[atlas.width * atlas.height]);
            for (int cell = 0; cell < cells * cells; cell++)
            {
                for (int y = 0; y < cellHeight; y++)
                {
                    // Cells count row by row from the top: cell 12 marks x = 12 % 10 * 6 = 12 and
                    // y = 63 - 6 - y, so 57 down to 52, in red 13. The +1 keeps cell 0's red (1)
                    // apart from the zero red DrawnText starts from.
                    atlas.SetPixel(cell % cells * cellWidth, atlas.height - 1 - cell / cells * cellHeight - y, new Color32((byte)(cell + 1), 0, 0, 255));
                }
            }
            return atlas;
        }

        /// <summary>The letters a decal drew with the marked atlas, read back from the marks along the text's top row.</summary>
        static string DrawnText(string decalPath)
        {
            RenderTextToTexture decal = Commands.Find(decalPath).GetComponent<RenderTextToTexture>();
            Texture2D drawn = (Texture2D)decal.renderer.material.mainTexture;
            StringBuilder text = new StringBuilder();
            // Starts with red 0, which no mark has, so a mark in the very first column still
            // counts as a letter.
            Color32 previous = new Color32();
            for (int x = 0; x < drawn.width; x++)
            {
                // The row is counted from the top, as the atlas cells are, at the decal's text
                // placement.
                Color32 mark = drawn.GetPixel(x, drawn.height - 1 - decal.textPlacementY);
                // A run of pixels with the same red is one letter; a clear pixel between two
                // letters sets previous to red 0, so the same letter drawn twice is still read
                // twice.
                if (mark.a > 0 && mark.r != previous.r)
                {
                    // Red minus one gives back the cell number, used as the index into the decal's
                    // letter list.
                    text.Append(decal.CustomFontLetters[mark.r - 1]);
                }
                previous = mark;
            }
            return text.ToString();
        }

        [Fact]
        public void CombineChildrenMergesTheChildrensVerticesPerMaterial()
        {
            TestGame game = new TestGame();
            game.Run("load MeshHelpers\nframes 1");
            int sources = 0, combined = 0, meshes = 0;
            foreach (MeshFilter filter in Commands.Find("Houses").GetComponentsInChildren<MeshFilter>())
            {
                // Combined meshes are told apart by name; they are read through mesh, the sources
                // through sharedMesh, and each source's renderer must be off.
                if (filter.name == "Combined mesh")
                {
                    combined += filter.mesh.vertices.Length;
                    meshes++;
                }
                else
                {
                    sources += filter.sharedMesh.vertices.Length;
                    Assert.False(filter.renderer.enabled);
                }
            }
            // Three source meshes of 121 vertices each; the same 363 vertices must reappear, split
            // over exactly two combined meshes.
            Assert.Equal(3 * 121, sources);
            Assert.Equal(sources, combined);
            Assert.Equal(2, meshes);
        }

        [Fact]
        public void StartEquipsItsItemsAndSlotsSwapThem()
        {
            TestGame game = new TestGame();
            game.Run("load Samples\nframes 2");
            Assert.EndsWith(" Sword", game.Get("Inventory/Weapon Slot/Label", "UILabel.text"));
            Assert.Equal("Sword Model(Clone)", game.Get("Character/Weapon Point", "InvAttachmentPoint.mChild.name"));
            // Clicking the weapon slot then backpack slot 0 moves the sword into the backpack, so
            // the slot label falls back to "Weapon" and the weapon point loses its model.
            game.Run("click Inventory/Weapon Slot\nclick Inventory/Backpack/Slot0\nframes 1");
            Assert.Equal("Weapon", game.Get("Inventory/Weapon Slot/Label", "UILabel.text"));
            Assert.EndsWith(" Sword", game.Get("Inventory/Backpack/Slot0/Label", "UILabel.text"));
            Assert.Equal("0", game.Get("Character/Weapon Point", "Transform.childCount"));
        }

        [Fact]
        public void RopeDemoKeysLoadTheFirstScenes()
        {
            TestGame game = new TestGame();
            // Each key is tried on a freshly loaded sample scene, since the first key leaves it.
            game.Run("frames 2\nload Samples\nframes 2\nkey Alpha2\nframes 2");
            Assert.Equal("Empty", Application.loadedLevelName);
            game.Run("load Samples\nframes 2\nkey Alpha1\nframes 2");
            Assert.Equal("boot", Application.loadedLevelName);
        }

        [Fact]
        public void JobBoardJobBoughtToolsWorkedThroughAndPaid()
        {
            TestGame game = new TestGame();
            // The third job's sheet (Basement): both its machines cost more than the player has, so it can't be taken.
            string basement = game.Run("load QuavanexTest\nframes 1\ngui 3 Show details\nframes 2\nshow");
            Assert.Contains("\"1. Dig out the basement\"", basement);
            // Splitting on the text and subtracting one counts its occurrences.
            Assert.Equal(2, basement.Split("button \"x\"").Length - 1);
            Assert.Contains("button \"N/A\"", basement);
            // Closing and reopening the sheet must keep it untakeable.
            game.Run("gui Show details\nframes 1\ngui Show details\nframes 2");
            Assert.Contains("button \"N/A\"", game.Run("show"));
            // Buying and confirming leaves 2700.
            game.Run("gui Buy\nframes 1\ngui OK\nframes 1");
            Assert.Equal("2700", game.Get("JobBoard", "QuavanexTest.game_state.money"));
            // Ten work clicks finish the job.
            for (int i = 0; i < 10; i++)
            {
                game.Run("gui Click to work\nframes 1");
            }
            game.Run("frames 1");
            Assert.Contains("label \"Job completed!\"", game.Run("show"));
            // The price and the time bonus, the job done within its 15 minutes.
            Assert.Equal("3650", game.Get("JobBoard", "QuavanexTest.game_state.money"));
            // A tool list with a space after its comma, and an empty one; the job with none done in 12 s of its 10 minutes.
            game.Run("load QuavanexTest");
            // The edited job text is set on the reloaded board before its first frame is run.
            Commands.Find("JobBoard").GetComponent<QuavanexTest>().db_jobs = TestGame.Text(Resources.Load<TextAsset>("quavanex/db_jobs").text.Replace("Digger1,", "Digger1, ").Replace("\"Digger1\"", "\"\""));
            Assert.Contains("box \"Bucket2\"", game.Run("frames 1\ngui 2 Show details\nframes 2\nshow"));
            game.Run("gui 1 Show details\nframes 2\ngui OK\nframes 600" + string.Concat(Enumerable.Repeat("\ngui Click to work\nframes 1", 5)));
            Assert.Contains("label \"Time bonus: $100\"", game.Run("frames 1\nshow"));
            // 3600 after the second job, with no errors over the whole test.
            Assert.Equal(("3600", 0), (game.Get("JobBoard", "QuavanexTest.game_state.money"), Engine.Errors.Count));
        }
    }
}
