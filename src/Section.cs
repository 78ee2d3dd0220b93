/*
 * Builds one level section from a JSON map: the tile layer yields coins, jumpers, balks, flippers,
 * bullet spawn points and the star position, and the object layer yields rotators and movers with
 * their settings. Each spawnable object becomes a dictionary keyed by small integers (1 type, 2
 * position, 3 euler rotation, 4 speed, 5 sleep, 6 distance) in sectionObjects. activeObjects holds
 * spawned instances; DisactivateSection turns each off and starts a fresh list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Section 
{
    /// <summary>
    /// Every entry has key 1 with the type as an int, key 2 with the position and key 3 with the
    /// rotation; only some have keys 4 to 6.
    /// </summary>
    public List<Dictionary<int, System.Object>> sectionObjects = new List<Dictionary<int, System.Object>>();
    /// <summary>
    /// Every BulletPos tile adds one spawn point; there may be several or none.
    /// </summary>
    public List<Vector3> bulletPos = new List<Vector3>();
    public List<ObjectController> activeObjects = new List<ObjectController>();

    JSONNode LvlNode;
    public int sectionIndex;
    int mapWidth;
    int mapHeight;
    /// <summary>
    /// Overwritten with the map's tile height in the constructor.
    /// </summary>
    public int sectionHeight = 3;
    public float posY;
    /// <summary>
    /// Tile-to-world factor; at 1 a tile is one world unit.
    /// </summary>
    private float GameScale = 1f;
    /// <summary>
    /// Stays at zero if the map has no Star tile.
    /// </summary>
    public Vector3 starPos = Vector3.zero;
    public Vector3 curBulletPos = Vector3.zero;
    public Section(TextAsset asset)
    {
        // Layer 0 must be the tile layer with width, height and data; layer 1 must be the object
        // layer.
        LvlNode = JSON.Parse(asset.text);
		mapWidth = LvlNode["layers"][0]["width"].AsInt;
		mapHeight = (int)(LvlNode["layers"][0]["height"].AsInt*GameScale);

	    JSONNode floors = LvlNode["layers"][0]["data"];
        JSONNode objs = LvlNode["layers"][1];

        // Section number is the text between the first and second underscore of the asset name, so
        // a name like lvl_7 gives 7; with no underscore or non-numeric text there, this throws.
        int currentSectionIndex = int.Parse(asset.name.Split('_')[1]);
		sectionHeight = mapHeight;
        sectionIndex = currentSectionIndex;

		// Tile layer first, then object layer, so tile objects come first in sectionObjects.
		CreateFloor(floors);
        CheckItems(objs);
    }

	private void CreateFloor(JSONNode floor)
    {

        int i = 0;
        bool haveStar = false;
        for (int y = 0; y < mapHeight; y++)
        {
            for (int x = 0; x < mapWidth; x++)
            {
                // Data is a flat row-major array: with width 9, tile x 2, y 3 is element 29.
                int index = floor[mapWidth * y + x].AsInt;
                // Tile values with no branch below, such as BalkEmpty, DestroyBlock and Exit, add
                // nothing.
                if (index == MapLayers.Coin)
                {
                    Dictionary<int, object> go = new Dictionary<int, object>();
                    // MapLayers.Coin is 1, the same number as ObjectType.Coin, while the other
                    // branches store ObjectType values directly.
                    go.Add(1, MapLayers.Coin);
                    // Y angle 20x - 10y gives neighboring coins different angles: x 2, y 3 gives
                    // 10 degrees.
                    go.Add(3, new Vector3(0f, 20 * x + 10 * (-y), 0f));
                    // Columns are centered by subtracting mapWidth/2 with integer division, and
                    // rows count down from mapHeight: width 9, height 12 puts tile (0,0) at (-4,
                    // 12) and tile (8,11) at (4, 1).
                    go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 0f));
                    sectionObjects.Add(go);
                }
                else if (index == MapLayers.JumperToLeft)
                {
                    Dictionary<int, object> go = new Dictionary<int, object>();
                    // The three jumper tiles differ only in Z angle.
                    go.Add(1, (int)ObjectType.Jumper);
                    go.Add(3, new Vector3(0f, 0f, 45f));
                    go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 0f));
                    sectionObjects.Add(go);
                }
                else if (index == MapLayers.JumperToRight)
                {
                    Dictionary<int, object> go = new Dictionary<int, object>();
                    go.Add(1, (int)ObjectType.Jumper);
                    go.Add(3, new Vector3(0f, 0f, -45f));
                    go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 0f));
                    sectionObjects.Add(go);
                }
                else if (index == MapLayers.JumperToUp)
                {
                    Dictionary<int, object> go = new Dictionary<int, object>();
                    go.Add(1, (int)ObjectType.Jumper);
                    go.Add(3, new Vector3(0f, 0f, 0f));
                    go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 0f));
                    sectionObjects.Add(go);
                }
                else if (index == MapLayers.Balk)
                {
                    Dictionary<int, System.Object> go = new Dictionary<int, System.Object>();
                    go.Add(1, (int)ObjectType.Balk);
                    // Balks sit at depth 4, flippers and bullet spawns at 3, coins and jumpers at
                    // 0.
                    go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4f));
                    go.Add(3, new Vector3(0f, 0f, 0f));
                    sectionObjects.Add(go);
                }
                else if (index == MapLayers.Flipper)
                {
                    Dictionary<int, System.Object> go = new Dictionary<int, System.Object>();
                    go.Add(1, (int)ObjectType.Fliper);
                    go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 3f));
                    go.Add(3, new Vector3(0f, 0f, 0f));
                    sectionObjects.Add(go);
                }
                else if (index == MapLayers.BulletPos)
                {
                    // Bullet spawn points are only recorded here, not added to sectionObjects.
                    bulletPos.Add(new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 3f));
                }
                else if (index == MapLayers.Star)
                {
                    // Only the last Star tile is kept; earlier ones are overwritten.
                    starPos = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 0f);
                    haveStar = true;
                }
                i++;
            }
        }
        // A missing star only logs an error; loading continues with starPos at zero.
        if (!haveStar) Debug.LogError("NO STAR IN SECTION");
    }
    private void CheckItems(JSONNode layer)
	{
        // Objects are matched by name; names other than Rotator2, Rotator4 and Balka1 are ignored.
        JSONArray items = layer["objects"].AsArray;
        for (int j = 0; j < items.Count; j++)
        {
            string type = items[j]["name"];
            // Object coordinates are in pixels; dividing by 32 converts to tiles, so x 96 becomes
            // 3 before centering.
            float x = items[j]["x"].AsFloat / 32f*GameScale;
            float y = items[j]["y"].AsFloat / 32f*GameScale;
            float width = items[j]["width"].AsFloat / 32f*GameScale;
            float height = items[j]["height"].AsFloat / 32f*GameScale;
			switch(type)
			{
				case "Rotator2":
					// Distance picks the variant; values other than 2, 3 or 4 add nothing.
					if(items[j]["properties"]["Distance"].AsInt==2)
					{
						Dictionary<int, System.Object> go = new Dictionary<int, System.Object>();
						go.Add(1, (int)ObjectType.Rotator2);
						go.Add(2, new Vector3(x * GameScale-mapWidth/2, -y * GameScale + mapHeight, 4f));
                        go.Add(3, new Vector3(0f, 0f, 0f));
						// Key 4 carries the speed from the object's properties.
						go.Add(4, items[j]["properties"]["Speed"].AsFloat);
						sectionObjects.Add (go);
					}
					if(items[j]["properties"]["Distance"].AsInt==3)
					{
						Dictionary<int, System.Object> go = new Dictionary<int, System.Object>();
						go.Add(1, (int)ObjectType.Rotator3);
						go.Add(2, new Vector3(x * GameScale-mapWidth/2, -y * GameScale + mapHeight, 4f));
                        go.Add(3, new Vector3(0f, 0f, 0f));
						go.Add(4, items[j]["properties"]["Speed"].AsFloat);
						sectionObjects.Add (go);
					}
					else if(items[j]["properties"]["Distance"].AsInt==4)
					{
						Dictionary<int, System.Object> go = new Dictionary<int, System.Object>();
						go.Add(1, (int)ObjectType.Rotator4);
						go.Add(2, new Vector3(x * GameScale-mapWidth/2, -y * GameScale + mapHeight, 4f));
                        go.Add(3, new Vector3(0f, 0f, 0f));
						go.Add(4, items[j]["properties"]["Speed"].AsFloat);
						sectionObjects.Add (go);
					}
				break;
                // Same distance-to-variant mapping as Rotator2, giving the RotatorTwo types.
                case "Rotator4":
                    if (items[j]["properties"]["Distance"].AsInt == 2)
                    {
                        Dictionary<int, System.Object> go = new Dictionary<int, System.Object>();
                        go.Add(1, (int)ObjectType.RotatorTwo2);
                        go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4f));
                        go.Add(4, items[j]["properties"]["Speed"].AsFloat);
                        go.Add(3, new Vector3(0f, 0f, 0f));
                        sectionObjects.Add(go);
                    }
                    if (items[j]["properties"]["Distance"].AsInt == 3)
                    {
                        Dictionary<int, System.Object> go = new Dictionary<int, System.Object>();
                        go.Add(1, (int)ObjectType.RotatorTwo3);
                        go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4f));
                        go.Add(4, items[j]["properties"]["Speed"].AsFloat);
                        go.Add(3, new Vector3(0f, 0f, 0f));
                        sectionObjects.Add(go);
                    }
                    else if (items[j]["properties"]["Distance"].AsInt == 4)
                    {
                        Dictionary<int, System.Object> go = new Dictionary<int, System.Object>();
                        go.Add(1, (int)ObjectType.RotatorTwo4);
                        go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4f));
                        go.Add(4, items[j]["properties"]["Speed"].AsFloat);
                        go.Add(3, new Vector3(0f, 0f, 0f));
                        sectionObjects.Add(go);
                    }
                    break;
                // Movers also take Angle, Speed, Sleep and Distance from the object's properties.
                case "Balka1":
                     if (items[j]["properties"]["Distance"].AsInt == 2)
                     {
                         Dictionary<int, System.Object> go = new Dictionary<int, System.Object>();
                         go.Add(1, (int)ObjectType.Mover2);
                         go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4f));
                         // Angle becomes the Z rotation, read as an integer.
                         go.Add(3, new Vector3(0f, 0f, items[j]["properties"]["Angle"].AsInt));
                         // Distance is stored again as a float under key 6, next to speed under
                         // key 4 and sleep under key 5.
                         go.Add(6, items[j]["properties"]["Distance"].AsFloat);
                         go.Add(4, items[j]["properties"]["Speed"].AsFloat);
                         go.Add(5, items[j]["properties"]["Sleep"].AsFloat);
                         sectionObjects.Add(go);
                     }
                    else if(items[j]["properties"]["Distance"].AsInt == 3)
                    {
                        Dictionary<int, System.Object> go = new Dictionary<int, System.Object>();
                        go.Add(1, (int)ObjectType.Mover3);
                        go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4f));
                        go.Add(3, new Vector3(0f, 0f, items[j]["properties"]["Angle"].AsInt));
                        go.Add(6, items[j]["properties"]["Distance"].AsFloat);
                        go.Add(4, items[j]["properties"]["Speed"].AsFloat);
                        go.Add(5, items[j]["properties"]["Sleep"].AsFloat);
                        sectionObjects.Add(go);
                    }
                    else if(items[j]["properties"]["Distance"].AsInt == 4)
                    {
                        Dictionary<int, System.Object> go = new Dictionary<int, System.Object>();
                        go.Add(1, (int)ObjectType.Mover4);
                        go.Add(2, new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4f));
                        go.Add(3, new Vector3(0f, 0f, items[j]["properties"]["Angle"].AsInt));
                        go.Add(6, items[j]["properties"]["Distance"].AsFloat);
                        go.Add(4, items[j]["properties"]["Speed"].AsFloat);
                        go.Add(5, items[j]["properties"]["Sleep"].AsFloat);
                        sectionObjects.Add(go);
                    }
                    break;
            }

		}

	}


	public void DisactivateSection()
	{
		// TurnOff clears busy and deactivates each object, making it free for reuse.
		for(int i=0;i<activeObjects.Count;i++)
			activeObjects[i].TurnOff();
		
		// A new list replaces the old one, so the section can be filled again from empty.
		activeObjects = new List<ObjectController>();
	}
}
