/*
 * Builds a level section in the editor from a JSON tile map. GenerateLvl clears the object's
 * children and bullet positions, reads the first layer as a row-major tile grid and the second as
 * a list of placed objects, then writes the height and index into the sibling Section component.
 * CreateFloor and CheckItems rely on mapWidth, mapHeight and GameScale, so GenerateLvl must set
 * those before calling them. Every placement converts grid cells with the same formula: x is
 * centred on the map width and y is flipped so row 0 sits at the top.
 */
using EasyButtons;
using SimpleJSON;
using UnityEngine;

public class SectionBuilder : MonoBehaviour
{
    /// <summary>
    /// The JSON map read by GenerateLvl; its asset name must split on '_' into at least three
    /// parts, and the second and third parts must be integers.
    /// </summary>
    [SerializeField] private TextAsset section;
    [SerializeField] private Maps maps;
    [SerializeField] private Sections sections;

    JSONNode LvlNode;

    int mapWidth;
    int mapHeight;

    private float GameScale = 1f;

    Section sectionClass;

    /// <summary>
    /// Four section pools; each inspector button passes one of them, together with its number from
    /// 1 to 4, to GenerateLvl(TextAsset[], int).
    /// </summary>
    [SerializeField] TextAsset[] sections1;
    [SerializeField] TextAsset[] sections2;
    [SerializeField] TextAsset[] sections3;
    [SerializeField] TextAsset[] sections4;

    public void GenerateLvl()
    {
        sectionClass = GetComponent<Section>();

        // The child count is captured first and child 0 is destroyed on each pass, because
        // DestroyImmediate removes it at once and the remaining children shift down.
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        sectionClass.bulletPos.Clear();

        LvlNode = JSON.Parse(section.text);
        mapWidth = LvlNode["layers"][0]["width"].AsInt;
        mapHeight = (int) (LvlNode["layers"][0]["height"].AsInt * GameScale);

        JSONNode floor = LvlNode["layers"][0]["data"];
        JSONNode layer = LvlNode["layers"][1];

        CreateFloor(floor, transform);
        CheckItems(layer, transform);

        // For an asset named like "S_3_2" this gives section index 3 and bullet row 2, so the
        // object is named "Section_3_2"; a shorter name or a non-numeric part makes the indexer or
        // int.Parse throw.
        int sectionIndex = int.Parse(section.name.Split('_')[1]);

        sectionClass.sectionHeight = mapHeight;
        sectionClass.sectionIndex = sectionIndex;

        int btRow = int.Parse(section.name.Split('_')[2]);

        gameObject.name = "Section_" + sectionIndex + "_" + btRow;
    }

    [Button(ButtonMode.AlwaysEnabled)]
    public void GenerateLvl1()
    {
        GenerateLvl(sections1, 1);
    }

    [Button(ButtonMode.AlwaysEnabled)]
    public void GenerateLvl2()
    {
        GenerateLvl(sections2, 2);
    }

    [Button(ButtonMode.AlwaysEnabled)]
    public void GenerateLvl3()
    {
        GenerateLvl(sections3, 3);
    }

    [Button(ButtonMode.AlwaysEnabled)]
    public void GenerateLvl4()
    {
        GenerateLvl(sections4, 4);
    }

    public void GenerateLvl(TextAsset[] asset, int s)
    {
    }

    private void CreateFloor(JSONNode floor, Transform tr)
    {
        int k = 0;

        for (int i = 0; i < mapHeight; i++)
        {
            for (int j = 0; j < mapWidth; j++, k++)
            {
                // Tiles are stored row by row, so in a 10-wide map the cell at row 2, column 3 is
                // element 23.
                int val = floor[mapWidth * i + j].AsInt;

                switch (val)
                {
                    case MapLayers.Coin:
                    case MapLayers.JumperToLeft:
                    case MapLayers.JumperToRight:
                    case MapLayers.JumperToUp:
                    case MapLayers.Balk:
                    case MapLayers.Exit:
                    case MapLayers.Star:
                    case MapLayers.Flipper:
                        break;
                    // The bullet position tile is the only tile that currently records anything,
                    // adding a bullet spawn position.
                    case MapLayers.BulletPos:
                        CreateBulletPos(j, i);
                        break;
                    case MapLayers.DestroyBlock:
                        break;
                }
            }
        }
    }

    private void CheckItems(JSONNode layer, Transform tr)
    {
        var objects = layer["objects"].AsArray;

        for (int i = 0; i < objects.Count; i++)
        {
            string name = objects[i]["name"];
            // Object coordinates are in pixels and are divided by 32 to get cells, so x = 96
            // becomes 3.
            float x = objects[i]["x"].AsFloat / 32 * GameScale;
            float y = objects[i]["y"].AsFloat / 32 * GameScale;
            float w = objects[i]["width"].AsFloat / 32 * GameScale;
            float h = objects[i]["height"].AsFloat / 32 * GameScale;

            if (name == "Rotator2")
            {
            }
            else if (name == "Rotator4")
            {
            }
            else if (name == "Balka1")
            {
                GameObject nodeContainer = new GameObject();
                nodeContainer.name = "BalkaNode";
                nodeContainer.transform.parent = tr;
                // With a 10 by 20 map, x = 3 and y = 2 put the node at (-2, 18); mapWidth / 2 is
                // integer division, so a width of 9 subtracts 4.
                nodeContainer.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
            }
            else if (name == "WallJump")
            {
            }
            else if (name == "GameOver")
            {
            }
            else if (name == "Floor")
            {
            }
        }
    }

    private void CreateBulletPos(int x, int y)
    {
        // Positions are appended here; GenerateLvl clears them before each build.
        sectionClass.bulletPos.Add(new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 0));
    }

    /// <summary>
    /// Places a prefab copy under tr at cell (x, y). With add set, its first child is turned about
    /// Y by 20x - 10y degrees, so cell (2, 1) gives 30; a prefab without children would throw.
    /// </summary>
    private void CreateObj(int x, int y, GameObject obj, Transform tr, Vector3 rot = new Vector3(), float z = 0f, bool add = false)
    {
        GameObject go = Instantiate(obj, tr);
        go.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, z);
        go.transform.eulerAngles = rot;



        if (add)
        {
            go.transform.GetChild(0).transform.eulerAngles = new Vector3(0, 20 * x + 10 * -y, 0);
        }
    }

    private void CreateBlock(int x, int y, GameObject obj, Transform tr, float z = 0f)
    {
        GameObject go = Instantiate(obj, tr);
        go.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, z);
    }

    private void CreateRb(int x, int y, GameObject obj, Transform tr, Vector3 rot = new Vector3(), float z = 0f, bool add = false)
    {
        GameObject go = Instantiate(obj, tr);
        go.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, z);
        go.transform.eulerAngles = rot;
    }
}
