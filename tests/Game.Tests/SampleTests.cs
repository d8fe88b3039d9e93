// The helpers and samples (J26-J29) in the host's sample scenes: text decals, mesh combining, the NGUI
// inventory example and the prototype job board.
using System.Text;
using Host;
using UnityEngine;
using Xunit;
using static Game.Tests.MenuTests;

namespace Game.Tests
{
    public class SampleTests
    {
        [Fact]
        public void CompanySignDrawsTheLoadedProfilesCompanyName()
        {
            TestGame game = new TestGame();
            game.Run(NewProfile(1, "Acme Digging"));
            Assert.Equal("Acme Digging", DrawnText(game, "CompanySign"));
            Assert.Equal("NO ENTRY", DrawnText(game, "DoorDecal"));
            game.Run("click UI Root/Camera/LevelMap/Background/btn_Quit\nframes 2\n" + NewProfile(2, "Big Holes"));
            Assert.Equal("Big Holes", DrawnText(game, "CompanySign"));
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// Loads the decals with a marked atlas (each cell's left column holds its cell number in red, the rest
        /// is clear), lets them draw, and reads the letters back from the marks along the text's top row.
        /// </summary>
        static string DrawnText(TestGame game, string decalPath)
        {
            game.Run("load TextDecals");
            RenderTextToTexture decal = Commands.Find(decalPath).GetComponent<RenderTextToTexture>();
            Texture2D atlas = (Texture2D)decal.customFont.material.mainTexture;
            int cellWidth = atlas.width / decal.fontCountX, cellHeight = atlas.height / decal.fontCountY;
            atlas.SetPixels(new Color[atlas.width * atlas.height]);
            for (int cell = 0; cell < decal.fontCountX * decal.fontCountY; cell++)
            {
                for (int y = 0; y < cellHeight; y++)
                {
                    atlas.SetPixel(cell % decal.fontCountX * cellWidth, atlas.height - 1 - cell / decal.fontCountX * cellHeight - y, new Color32((byte)(cell + 1), 0, 0, 255));
                }
            }
            game.Run("frames 1");
            Texture2D drawn = (Texture2D)decal.renderer.material.mainTexture;
            StringBuilder text = new StringBuilder();
            Color32 previous = new Color32();
            for (int x = 0; x < drawn.width; x++)
            {
                Color32 mark = drawn.GetPixel(x, drawn.height - 1 - decal.textPlacementY);
                if (mark.a > 0 && mark.r != previous.r)
                {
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
            game.Run("click Inventory/Weapon Slot\nclick Inventory/Backpack/Slot0\nframes 1");
            Assert.Equal("Weapon", game.Get("Inventory/Weapon Slot/Label", "UILabel.text"));
            Assert.EndsWith(" Sword", game.Get("Inventory/Backpack/Slot0/Label", "UILabel.text"));
            Assert.Equal("0", game.Get("Character/Weapon Point", "Transform.childCount"));
        }

        [Fact]
        public void RopeDemoKeysLoadTheFirstScenes()
        {
            TestGame game = new TestGame();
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
            Assert.Equal(2, basement.Split("button \"x\"").Length - 1);
            Assert.Contains("button \"N/A\"", basement);
            game.Run("gui Show details\nframes 1\ngui Show details\nframes 2");
            Assert.Contains("button \"N/A\"", game.Run("show"));
            game.Run("gui Buy\nframes 1\ngui OK\nframes 1");
            Assert.Equal("2700", game.Get("JobBoard", "QuavanexTest.game_state.money"));
            for (int i = 0; i < 10; i++)
            {
                game.Run("gui Click to work\nframes 1");
            }
            game.Run("frames 1");
            Assert.Contains("label \"Job completed!\"", game.Run("show"));
            Assert.Equal("3500", game.Get("JobBoard", "QuavanexTest.game_state.money"));
        }
    }
}
