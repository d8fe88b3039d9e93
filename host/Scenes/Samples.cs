// The scenes of the helpers and samples the game keeps: "TextDecals" (a sign with the company name and a decal
// with its own text, drawn from a font atlas), "MeshHelpers" (children combined into one mesh per material, a
// nested-prefab spawner, the cloud and decal components, a camera with the image effects), "Samples" (the
// NGUI inventory example, the iTween samples, the rope demo's logic) and "QuavanexTest" (the prototype job
// board on its own JSON).
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterSamples()
        {
            // These names are what Application.LoadLevel looks up through Engine.SceneIndex, so
            // renaming one breaks loading that scene by name.
            Engine.RegisterScene("TextDecals", TextDecals);
            Engine.RegisterScene("MeshHelpers", MeshHelpers);
            Engine.RegisterScene("Samples", SampleScripts);
            Engine.RegisterScene("QuavanexTest", JobBoard);
        }

        static void TextDecals()
        {
            TextDecal(null, "CompanySign", RenderTextToTexture.TypeOfText.CompanyName, "");
            TextDecal(null, "DoorDecal", RenderTextToTexture.TypeOfText.CustomText, "NO ENTRY");
        }

        /// <summary>A board whose material gets the text, drawn from the decal font: an atlas of the printable ASCII
        /// set in 10x10 cells. The machines and the home base carry one with the company name.</summary>
        public static void TextDecal(GameObject parent, string name, RenderTextToTexture.TypeOfText type, string text)
        {
            GameObject board = Build.Child(parent, name);
            Build.Rendered(board, "Transparent/Diffuse");
            RenderTextToTexture decal = board.AddComponent<RenderTextToTexture>();
            decal.customFont = new Font();
            decal.customFont.material = new Material(Shader.Find("GUI/Text Shader"));
            decal.customFont.material.mainTexture = Resources.Load<Texture2D>("fonts/decal_font");
            // Ten columns by ten rows give 100 cells, which is room for the 95 printable ASCII
            // characters.
            decal.fontCountX = 10;
            decal.fontCountY = 10;
            decal.typeOfText = type;
            decal.text = text;
            decal.posX = 8;
            decal.textPlacementY = 100;
            decal.decalTextureSize = 256;
            decal.characterSize = 4;
        }

        static void MeshHelpers()
        {
            GameObject houses = new GameObject("Houses");
            houses.AddComponent<CombineChildren>();
            Material[] materials = { new Material(Shader.Find("Diffuse")) { name = "Walls" }, new Material(Shader.Find("Diffuse")) { name = "Roofs" } };
            for (int i = 0; i < 3; i++)
            {
                GameObject part = GameObject.CreatePrimitive(PrimitiveType.Plane);
                part.name = "House" + i;
                part.transform.SetParent(houses.transform, false);
                // This position is local to Houses, so the three parts sit at x 0, 10 and 20.
                part.transform.localPosition = new Vector3(i * 10f, 0f, 0f);
                // i % 2 gives House0 and House2 the Walls material and House1 Roofs, so combining
                // yields two materials with one mesh each.
                part.renderer.sharedMaterial = materials[i % 2];
            }

            GameObject lamp = Build.Child(null, "NestedLamp");
            lamp.AddComponent<HierarchicalPrefabInstance>();
            Build.Child(lamp, "Bulb", Vector3.up);
            Engine.MakePrefab(lamp);
            GameObject spawner = Build.Child(null, "Spawner", new Vector3(0f, 0f, 5f));
            spawner.AddComponent<NestedPrefabSampleSpawner>().prefabToSpawn = lamp;

            // Every MonoBehaviour in CS_Cloud's assembly whose name starts with CS_ or DS_ gets an
            // object of its own, so one added there turns up here with no line to change.
            foreach (Type type in typeof(CS_Cloud).Assembly.GetTypes())
            {
                if ((type.Name.StartsWith("CS_") || type.Name.StartsWith("DS_")) && typeof(MonoBehaviour).IsAssignableFrom(type))
                {
                    new GameObject(type.Name).AddComponent(type);
                }
            }

            GameObject camera = new GameObject("Camera");
            // Camera.main finds the camera by this tag.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<SepiaToneEffect>().shader = Shader.Find("Hidden/Sepiatone Effect");
            camera.AddComponent<TwirlEffect>().shader = Shader.Find("Hidden/Twirt Effect Shader");
            camera.AddComponent<VortexEffect>().shader = Shader.Find("Hidden/Twist Effect");
        }

        static void SampleScripts()
        {
            GameObject database = new GameObject("Item Database");
            InvDatabase items = database.AddComponent<InvDatabase>();
            string[] names = { "Sword", "Shield", "Helmet", "Armor" };
            // This array is parallel to names: entry i is the slot of item i, so both arrays need
            // the same length and order.
            InvBaseItem.Slot[] slots = { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head, InvBaseItem.Slot.Body };
            GameObject character = new GameObject("Character");
            InvEquipment equipment = character.AddComponent<InvEquipment>();
            // Item ids are the index in names plus one, so 1 and 3 equip the Sword and the Helmet.
            character.AddComponent<EquipItems>().itemIDs = new[] { 1, 3 };
            GameObject ui = new GameObject("Inventory");
            UIItemStorage backpack = Build.Child(ui, "Backpack").AddComponent<UIItemStorage>();
            for (int i = 0; i < names.Length; i++)
            {
                GameObject model = Engine.MakePrefab(new GameObject(names[i] + " Model"));
                items.items.Add(new InvBaseItem { id = i + 1, name = names[i], slot = slots[i], attachment = model });
                Build.Child(character, slots[i] + " Point").AddComponent<InvAttachmentPoint>().slot = slots[i];
                UIEquipmentSlot equipmentSlot = Build.Child(ui, slots[i] + " Slot").AddComponent<UIEquipmentSlot>();
                equipmentSlot.equipment = equipment;
                equipmentSlot.slot = slots[i];
                equipmentSlot.label = Build.Label(equipmentSlot.gameObject, "Label", slots[i].ToString());
                // There is one backpack slot per item, numbered from 0, while the item ids start
                // at 1.
                UIStorageSlot storageSlot = Build.Child(backpack.gameObject, "Slot" + i).AddComponent<UIStorageSlot>();
                storageSlot.storage = backpack;
                storageSlot.slot = i;
                storageSlot.label = Build.Label(storageSlot.gameObject, "Label", "Empty");
            }
            Build.Child(ui, "Equip Random").AddComponent<EquipRandomItem>().equipment = equipment;

            Build.Child(null, "MoveCube").AddComponent<MoveSample>();
            Build.Child(null, "RotateCube", new Vector3(4f, 0f, 0f)).AddComponent<RotateSample>();
            Build.Child(null, "SampleInfo").AddComponent<SampleInfo>();
            GameObject logic = new GameObject("Logic");
            logic.AddComponent<LogicGlobal>();
            logic.AddComponent<LogicLamp>();
        }

        static void JobBoard()
        {
            QuavanexTest board = new GameObject("JobBoard").AddComponent<QuavanexTest>();
            // The job board reads its own copies under quavanex/, not the db_tools the Shop loads.
            board.db_tools = Resources.Load<TextAsset>("quavanex/db_tools");
            board.db_jobs = Resources.Load<TextAsset>("quavanex/db_jobs");
        }
    }
}
