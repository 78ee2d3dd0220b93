// The game's assets and prefabs as the Unity project holds them, made in code from the data that
// ships in src/Resources: Guns, Sections, Rooms, Maps, the stone and the menu's flying icons.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Holds every shared prefab and settings asset that the two scenes wire into their components.
    /// Scenes.Start and Scenes.Game read these fields, so Make must fill each one before either
    /// scene is built.
    /// </summary>
    public class GameAssets
    {
        public Guns Guns;
        public Sections Sections;
        public Rooms Rooms;
        public Maps Maps;
        public GameObject Stone;
        public GameObject CoinIcon;
        public GameObject StarIcon;

        /// <summary>
        /// Materials the arena colour presets tint.
        /// </summary>
        public Material WallMat, FrontMat, ObjectMat;

        /// <summary>
        /// Order matters here. The three shared materials come first because MakeRooms,
        /// MakeSections and MakeMaps hand them out, and a material read before it is set would be
        /// null in every prefab that uses it.
        /// </summary>
        public static GameAssets Make()
        {
            GameAssets a = new GameAssets();
            a.WallMat = Build.Material("WallMat");
            a.FrontMat = Build.Material("FrontMat");
            a.ObjectMat = Build.Material("ObjectMat");
            a.Guns = MakeGuns();
            a.Rooms = MakeRooms(a);
            a.Sections = MakeSections(a);
            a.Maps = MakeMaps(a);
            a.Stone = MakeStone();
            a.CoinIcon = Icon("CoinIcon");
            a.StarIcon = Icon("StarIcon");
            return a;
        }

        //---------------- Guns

        static Guns MakeGuns()
        {
            Guns guns = ScriptableObject.CreateInstance<Guns>();
            ImpactFeedback[] taptics = { ImpactFeedback.Light, ImpactFeedback.Medium, ImpactFeedback.Heavy };
            // One entry per configured gun. Gun i is named "gun" + (i + 1), so index 0 reads the
            // settings keys "gun1_GUN" and "gun1_SKINS".
            guns.guns = new GunSettings[RSettings.GunsCount];
            for (int i = 0; i < guns.guns.Length; i++)
            {
                string name = "gun" + (i + 1);
                GunSettings g = new GunSettings();
                g.name = name;
                g.globalIndex = i;
                // The flight values a designer typed in; the menu reloads them from RSettings.
                string[] vals = RSettings.GetString(name + "_GUN").Split(',');
                // The entry needs at least three comma-separated fields: force, bullets and speed,
                // in that order. Fewer fields throw. Invariant culture keeps "." as the decimal
                // point under every device locale.
                g.shootForce = float.Parse(vals[0], System.Globalization.CultureInfo.InvariantCulture);
                g.bullets = int.Parse(vals[1]);
                g.shootSpeed = float.Parse(vals[2], System.Globalization.CultureInfo.InvariantCulture);
                // Repeats every six guns. Index 0 gives (1.0, 0.3), 1 gives (1.1, 0.4), 2 gives
                // (1.2, 0.3) and 3 gives (1.0, 0.4).
                g.shotVector = new Vector2(1f + 0.1f * (i % 3), 0.3f + 0.1f * (i % 2));
                // Light, Medium and Heavy in turn: gun1 Light, gun2 Medium, gun3 Heavy, then gun4
                // Light again.
                g.taptic = taptics[i % 3];
                g.gunMat = Build.Material(name + "_Mat");
                g.mesh = new Mesh { name = name + "_Mesh" };
                g.shadow = Build.Texture(name + "_Shadow");
                g.materialMask = Build.Texture(name + "_Mask");
                // Only the number of entries is used, not their text. Split always returns at
                // least one element, so every gun gets at least one skin, and skin j loads texture
                // "<gun>_Skin<j>".
                int skins = RSettings.GetString(name + "_SKINS").Split(',').Length;
                g.skins = new GunSkin[skins];
                for (int j = 0; j < skins; j++)
                {
                    g.skins[j] = new GunSkin { index = j, skin = Build.Texture(name + "_Skin" + j) };
                }
                // Built last, because GunPrefab reads the name, mesh and material set above.
                g.gun = GunPrefab(g);
                guns.guns[i] = g;
            }
            return guns;
        }

        /// <summary>
        /// The barrel lies along local +x, so the gun points down at its start angle of -90. The
        /// muzzle (gunPoint_2) and the point behind it (gunPoint_1) sit a little above the centre
        /// of mass, so each shot pushes the gun back along the barrel and turns it.
        /// </summary>
        static Gun GunPrefab(GunSettings g)
        {
            GameObject root = Build.Prefab(g.name);
            Rigidbody rb = root.AddComponent<Rigidbody>();
            // Kinematic, so gravity and collisions leave the gun in place. The mass and angular
            // drag only act while the body is not kinematic.
            rb.isKinematic = true;
            rb.mass = 1f;
            rb.angularDrag = 0.5f;
            BoxCollider box = root.AddComponent<BoxCollider>();
            // A length of 1.2 along x spans -0.6 to 0.6, so both gun points lie inside the box,
            // with the muzzle on its far face.
            box.size = new Vector3(1.2f, 0.5f, 0.3f);

            GameObject model = Build.Node(root.transform, "Model");
            model.AddComponent<MeshFilter>().mesh = g.mesh;
            model.AddComponent<MeshRenderer>().sharedMaterial = g.gunMat;
            Transform gp1 = Build.World(root.transform, "gunPoint_1", new Vector3(0.2f, 0.04f, 0f)).transform;
            Transform gp2 = Build.World(root.transform, "gunPoint_2", new Vector3(0.6f, 0.04f, 0f)).transform;

            Gun gun = root.AddComponent<Gun>();
            gun.rb = rb;
            gun.gunPoint_1 = gp1;
            gun.gunPoint_2 = gp2;
            gun.centerOfMass = Vector3.zero;
            // These fields are named by string, so renaming one in Gun is not a compile error.
            Build.Set(gun, "model", model.transform);
            Build.Set(gun, "colliders", new Collider[] { box });
            return gun;
        }

        //---------------- Rooms

        static Rooms MakeRooms(GameAssets a)
        {
            // The six colour arrays are parallel. Each must keep eight entries in the same order:
            // indices 0 to 4 for the arenas and 5, 6 and 7 for the other looks. sceneSetups
            // matches the five arena entries.
            Rooms r = ScriptableObject.CreateInstance<Rooms>();
            // Five arenas, then the tutorial, finish and no-bullets looks.
            r.mainColor = Colors("7FB3E0", "E0A97F", "8FD18A", "C79BE0", "E0D77F", "6E6E6E", "FFFFFF", "E05050");
            r.toonColor = Colors("3D6E9E", "9E653D", "4C8F47", "7D529E", "9E963D", "3A3A3A", "E0E0E0", "9E2020");
            r.shadowColor = Colors("22415E", "5E3A22", "2A5427", "4A2F5E", "5E5822", "1E1E1E", "C0C0C0", "5E1010");
            r.fogColor = Colors("A9CDEB", "EBC9A9", "B5E3B1", "DAC0EB", "EBE6A9", "9A9A9A", "FFFFFF", "EB8A8A");
            r.globalFogColor = Colors("BFDDF5", "F5DBBF", "CDEFCA", "E8D5F5", "F5F1BF", "AAAAAA", "FFFFFF", "F5A0A0");
            r.globalCameraColor = Colors("9FC8EA", "EAC49F", "ABDDA6", "D2B7EA", "EAE39F", "808080", "FFFFFF", "EA7070");
            // Walls and fronts go in the shadow list and level objects in the other. Each material
            // sits in only one list.
            Build.Set(r, "materialsWithShadow", new Material[] { a.WallMat, a.FrontMat });
            Build.Set(r, "materialsWithoutShadow", new Material[] { a.ObjectMat });
            r.sceneSetups = 5;
            return r;
        }

        /// <summary>
        /// Each string is six hex digits, RRGGBB, with no '#'; Convert rejects a '#' with a
        /// FormatException. For example, "7FB3E0" gives 0x7F = 127, 0xB3 = 179 and 0xE0 = 224, so
        /// about (0.498, 0.702, 0.878). Alpha is always 1.
        /// </summary>
        static Color[] Colors(params string[] hex)
        {
            Color[] c = new Color[hex.Length];
            for (int i = 0; i < hex.Length; i++)
            {
                int v = Convert.ToInt32(hex[i], 16);
                c[i] = new Color((v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f, 1f);
            }
            return c;
        }

        //---------------- Sections

        static Sections MakeSections(GameAssets a)
        {
            Sections s = ScriptableObject.CreateInstance<Sections>();
            s.cameraOffsetZ = 10f;
            s.fallGameOver = 10;
            // A floor is wallScale * 3 = 6 units high; the section maps are 5.
            s.wallScale = 2f;
            s.maxHeight = 20;
            s.minHeight = 12;
            s.wallOffsetZ = 3;
            s.sectionOffsetZ = 0;

            // Named Wall_1 to Wall_3.
            s.walls = new GameObject[3];
            for (int i = 0; i < s.walls.Length; i++)
            {
                s.walls[i] = Decor("Wall_" + (i + 1), a.WallMat);
            }
            s.fronts = new FrontSettings { percent = 40, prefabs = new GameObject[] { Decor("Front_1", a.FrontMat), Decor("Front_2", a.FrontMat) } };

            // The section maps, "Section_<type>_<n>", grouped by type (AllSections[type - 1]).
            SortedDictionary<int, List<string>> types = new SortedDictionary<int, List<string>>();
            // Names arrive sorted ordinally, and the type is the field after the first '_', so
            // "Section_2_5" is type 2. A name whose second field is not an integer throws here.
            foreach (string name in ResourceNames("Section_"))
            {
                int type = int.Parse(name.Split('_')[1]);
                if (!types.ContainsKey(type))
                {
                    types[type] = new List<string>();
                }
                types[type].Add(name);
            }
            // Sized by the number of distinct types and indexed by type - 1, so types must run
            // 1..N with no gap. Types 1 and 3 alone give length 2, and index 2 throws. Type 0
            // gives index -1.
            s.AllSections = new SectionsSettings[types.Count];
            foreach (KeyValuePair<int, List<string>> kv in types)
            {
                List<TextAsset> assets = new List<TextAsset>();
                foreach (string name in kv.Value)
                {
                    // Within a type the order is the ordinal name order, so "Section_1_10" comes
                    // before "Section_1_2".
                    assets.Add(Resources.Load<TextAsset>(name));
                }
                s.AllSections[kv.Key - 1] = new SectionsSettings { name = "Type " + kv.Key, sectionsType = assets.ToArray() };
            }

            // Level bands: the height in floors, every how many floors ammo lies, and which
            // section types a floor picks (cumulative percents). Each height keeps the three star
            // floors GameController picks inside the level.
            s.sectionSettings = new SectionSettings[]
            {
                Band("First", 1, 1, 9, 1, new[] { 1 }, new[] { 100 }),
                Band("Easy", 2, 5, 9, 2, new[] { 1, 2 }, new[] { 60, 100 }),
                Band("Normal", 6, 20, 9, 2, new[] { 1, 2, 3 }, new[] { 40, 80, 100 }),
                Band("Hard", 21, 40, 9, 3, new[] { 1, 2, 3 }, new[] { 30, 65, 100 }),
                Band("Harder", 41, 60, 10, 3, new[] { 1, 2, 3 }, new[] { 20, 60, 100 }),
                Band("Expert", 61, 81, 12, 3, new[] { 2, 3, 1 }, new[] { 40, 90, 100 }),
                Band("Endless", 82, 200, 15, 4, new[] { 2, 3, 1 }, new[] { 45, 90, 100 }),
            };
            return s;
        }

        /// <summary>
        /// from and to give the band's level range, and the seven bands cover 1 to 200 with no
        /// overlap or gap. sectionsArray and percentsArray are parallel, with percents ending at
        /// 100. Normal takes type 1 for 40 %, type 2 for the next 40 % and type 3 for the last 20
        /// %. Expert lists 2, 3, 1, so it takes type 2 for 40 %, type 3 for 50 % and type 1 for 10
        /// %. Every type named here must exist in AllSections.
        /// </summary>
        static SectionSettings Band(string name, int from, int to, int height, int bulletRow, int[] sections, int[] percents)
        {
            return new SectionSettings
            {
                name = name, from = from, to = to, levelHeight = height, bulletRow = bulletRow,
                sectionsArray = sections, percentsArray = percents
            };
        }

        /// <summary>
        /// The names, without extension, of the shipped Resources files that start with prefix.
        /// </summary>
        static List<string> ResourceNames(string prefix)
        {
            List<string> names = new List<string>();
            // The folder next to the running assembly. If it is absent, GetFiles throws
            // DirectoryNotFoundException. No matching file yields an empty list.
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string f in Directory.GetFiles(dir, prefix + "*"))
            {
                names.Add(Path.GetFileNameWithoutExtension(f));
            }
            // Ordinal, so the order does not depend on the file system or the current culture.
            // Digits compare by character, so "Lvl_10" sorts before "Lvl_2".
            names.Sort(StringComparer.Ordinal);
            return names;
        }

        static GameObject Decor(string name, Material mat)
        {
            GameObject root = Build.Prefab(name);
            GameObject model = Build.Node(root.transform, "Model");
            model.AddComponent<MeshFilter>().mesh = new Mesh { name = name };
            model.AddComponent<MeshRenderer>().sharedMaterial = mat;
            return root;
        }

        //---------------- Maps

        static Maps MakeMaps(GameAssets a)
        {
            Maps m = ScriptableObject.CreateInstance<Maps>();
            List<TextAsset> lvls = new List<TextAsset>();
            foreach (string name in ResourceNames("Lvl_"))
            {
                lvls.Add(Resources.Load<TextAsset>(name));
            }
            // Level order is the sorted file-name order from ResourceNames.
            m.Lvls = lvls.ToArray();
            m.exit = Exit();

            // Coin, bullet, star and jumper are triggers. Balk and flipper below are solid and 10
            // deep.
            m.coin = Pickup<Coin>("Coin", ObjectController.ObjectType.Coin, new Vector3(0.8f, 0.8f, 1f), true, a.ObjectMat);
            m.bullet = Pickup<Bullet>("Bullet", ObjectController.ObjectType.Bullet, new Vector3(0.8f, 0.8f, 1f), true, a.ObjectMat);
            Build.Set(m.bullet, "speed", 2f);
            m.star = Pickup<Star>("Star", ObjectController.ObjectType.Star, new Vector3(0.9f, 0.9f, 1f), true, a.ObjectMat);
            Build.Set(m.star, "speed", 2f);
            m.jumper = Pickup<Jumper>("Jumper", ObjectController.ObjectType.Jumper, new Vector3(1f, 0.6f, 1f), true, a.ObjectMat);
            // Both parts come from Pickup: the root's BoxCollider and the renderer on its "Model"
            // child. Renaming that child makes Find return null here.
            Build.Set(m.jumper, "bc", m.jumper.GetComponent<BoxCollider>());
            Build.Set(m.jumper, "mesh", m.jumper.transform.Find("Model").GetComponent<MeshRenderer>());
            Build.Set(m.jumper, "speed", 5f);

            m.balk = Pickup<Balk>("Balk", ObjectController.ObjectType.Balk, new Vector3(1f, 1f, 10f), false, a.ObjectMat);
            m.fliper = Pickup<Flipper>("Flipper", ObjectController.ObjectType.Flipper, new Vector3(1.6f, 0.3f, 10f), false, a.ObjectMat);
            // The flipper's body stays kinematic, so physics never moves it on its own.
            Rigidbody frb = m.fliper.gameObject.AddComponent<Rigidbody>();
            frb.isKinematic = true;
            Build.Set(m.fliper, "rb", frb);

            m.mover_2 = MoverPrefab(2, ObjectController.ObjectType.Mover_2, a.ObjectMat);
            m.mover_3 = MoverPrefab(3, ObjectController.ObjectType.Mover_3, a.ObjectMat);
            m.mover_4 = MoverPrefab(4, ObjectController.ObjectType.Mover_4, a.ObjectMat);

            m.rotator_2 = RotatorPrefab(2, false, ObjectController.ObjectType.Rotator_2, a.ObjectMat);
            m.rotator_3 = RotatorPrefab(3, false, ObjectController.ObjectType.Rotator_3, a.ObjectMat);
            m.rotator_4 = RotatorPrefab(4, false, ObjectController.ObjectType.Rotator_4, a.ObjectMat);
            m.rotator_5 = RotatorPrefab(5, false, ObjectController.ObjectType.Rotator_5, a.ObjectMat);
            m.rotator_6 = RotatorPrefab(6, false, ObjectController.ObjectType.Rotator_6, a.ObjectMat);
            m.rotator2_2 = RotatorPrefab(2, true, ObjectController.ObjectType.Rotator_2_2, a.ObjectMat);
            m.rotator2_3 = RotatorPrefab(3, true, ObjectController.ObjectType.Rotator_2_3, a.ObjectMat);
            m.rotator2_4 = RotatorPrefab(4, true, ObjectController.ObjectType.Rotator_2_4, a.ObjectMat);
            m.rotator2_5 = RotatorPrefab(5, true, ObjectController.ObjectType.Rotator_2_5, a.ObjectMat);
            m.rotator2_6 = RotatorPrefab(6, true, ObjectController.ObjectType.Rotator_2_6, a.ObjectMat);
            return m;
        }

        /// <summary>
        /// A level object: its collider on the root (a trigger for pickups), its look on "Model".
        /// </summary>
        static T Pickup<T>(string name, ObjectController.ObjectType type, Vector3 size, bool trigger, Material mat) where T : ObjectController, new()
        {
            GameObject root = Build.Prefab(name);
            BoxCollider bc = root.AddComponent<BoxCollider>();
            bc.size = size;
            bc.isTrigger = trigger;
            GameObject model = Build.Node(root.transform, "Model");
            model.AddComponent<MeshFilter>().mesh = new Mesh { name = name };
            model.AddComponent<MeshRenderer>().sharedMaterial = mat;
            T oc = root.AddComponent<T>();
            oc.objType = type;
            // Only types that declare a "tr" field get one. Has probes for the field rather than
            // requiring it on every ObjectController.
            if (Has(oc, "tr"))
            {
                Build.Set(oc, "tr", model.transform);
            }
            return oc;
        }

        /// <summary>
        /// True when Build.Get finds the field. Only MissingFieldException counts as absent; any
        /// other exception from Build.Get passes through to the caller.
        /// </summary>
        static bool Has(object o, string field)
        {
            try
            {
                Build.Get(o, field);
                return true;
            }
            catch (MissingFieldException)
            {
                return false;
            }
        }

        /// <summary>
        /// A beam that slides along its local x; the moving "Platform" carries the collider.
        /// </summary>
        static Mover MoverPrefab(int length, ObjectController.ObjectType type, Material mat)
        {
            GameObject root = Build.Prefab("Mover_" + length);
            GameObject platform = Build.Node(root.transform, "Platform");
            // The collider is as long as the mover's size, so Mover_3 gets 3 × 0.4 × 10.
            platform.AddComponent<BoxCollider>().size = new Vector3(length, 0.4f, 10f);
            platform.AddComponent<MeshRenderer>().sharedMaterial = mat;
            Mover mv = root.AddComponent<Mover>();
            mv.objType = type;
            Build.Set(mv, "tr", platform.transform);
            return mv;
        }

        /// <summary>
        /// A bar (or two crossed bars) turning about its centre.
        /// </summary>
        static Rotator RotatorPrefab(int length, bool two, ObjectController.ObjectType type, Material mat)
        {
            GameObject root = Build.Prefab((two ? "RotatorTwo_" : "Rotator_") + length);
            GameObject arm = Build.Node(root.transform, "Arm");
            arm.AddComponent<BoxCollider>().size = new Vector3(length, 0.3f, 10f);
            arm.AddComponent<MeshRenderer>().sharedMaterial = mat;
            if (two)
            {
                GameObject arm2 = Build.Node(root.transform, "Arm2");
                // The second arm swaps x and y, so the two bars cross at right angles through the
                // root.
                arm2.AddComponent<BoxCollider>().size = new Vector3(0.3f, length, 10f);
                arm2.AddComponent<MeshRenderer>().sharedMaterial = mat;
            }
            Rotator r = root.AddComponent<Rotator>();
            r.objType = type;
            return r;
        }

        /// <summary>
        /// The level's exit: a sprite one unit high (LevelGenerator scales it to the screen's
        /// width), tagged "Finish", with a trigger band.
        /// </summary>
        static SpriteRenderer Exit()
        {
            GameObject root = Build.Prefab("Exit");
            root.tag = "Finish";
            SpriteRenderer sr = root.AddComponent<SpriteRenderer>();
            sr.sprite = Build.Sprite("Exit");
            BoxCollider bc = root.AddComponent<BoxCollider>();
            bc.size = new Vector3(1f, 0.3f, 4f);
            bc.isTrigger = true;
            return sr;
        }

        static GameObject MakeStone()
        {
            GameObject root = Build.Prefab("Stone");
            Rigidbody rb = root.AddComponent<Rigidbody>();
            // Kinematic, so gravity does not move the stone prefab.
            rb.isKinematic = true;
            root.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
            GameObject model = Build.Node(root.transform, "Model");
            model.AddComponent<MeshFilter>().mesh = new Mesh { name = "Stone" };
            model.AddComponent<MeshRenderer>().sharedMaterial = Build.Material("StoneMat");
            return root;
        }

        /// <summary>
        /// A UI icon that the menu and the game fly across the screen.
        /// </summary>
        static GameObject Icon(string name)
        {
            GameObject root = Build.Prefab(name);
            root.AddComponent<RectTransform>();
            root.AddComponent<Image>();
            return root;
        }
    }
}
