/*
 * Builds a level from a JSON map: layer 0 is a grid of tile codes and layer 1 a list of placed
 * objects. GenerateLvl parses maps.Lvls[index] and sets the map size. CreateFloor then walks the
 * grid row by row, spawning coins, jumpers, balks, stars, flippers, bullets and the exit.
 * CheckItems spawns rotators and movers configured from each object's properties. Every spawned
 * object is parented to this generator and added to levelObjects, and coins also to coinsOnLevel.
 * Grid cell (x, y) lands at world (x - mapWidth/2, mapHeight - y), so row 0 is the top; with
 * mapWidth 9 the integer half is 4.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class LevelGenerator : MonoBehaviour 
{
	public Maps maps;
    /// <summary>
    /// Assigned in GenerateLvl and read by CreateCoin for already collected coins.
    /// </summary>
    DataManager dm;
    /// <summary>
    /// Set by a Gira tile; nothing here clears it.
    /// </summary>
    public bool giraOnLevel = false;
    /// <summary>
    /// Nothing here clears these lists, so repeated GenerateLvl calls accumulate entries.
    /// </summary>
    public List<Transform> levelObjects = new List<Transform>();
	public List<Coin> coinsOnLevel = new List<Coin>();
	public SpriteRenderer levelFinish;
	public Color finishColor;

	JSONNode LvlNode;
	int mapWidth;
	int mapHeight;
	int curLvl;
	/// <summary>
	/// Counts every Star tile seen; only the first three are spawned, and GenerateLvl does not
	/// reset it.
	/// </summary>
	int curStars;

	/// <summary>
	/// Multiplies the map height and positions; at 1 it changes nothing.
	/// </summary>
	float GameScale = 1f;

	/// <summary>
	/// mapWidth and mapHeight must be set before CreateFloor and CheckItems, because both derive
	/// positions from them.
	/// </summary>
	public void GenerateLvl(int index){
        dm = DataManager.instance;

		LvlNode = JSON.Parse(maps.Lvls[index].text);
		curLvl = index;

		mapWidth = LvlNode["layers"] [0] ["width"].AsInt;
		// The scaled height is truncated to an int.
		mapHeight = (int)(LvlNode["layers"] [0] ["height"].AsInt * GameScale);

		JSONNode floor = LvlNode["layers"] [0]["data"];
		JSONNode items = LvlNode["layers"] [1];
		CreateFloor(floor);
		CheckItems (items);
	}

	/// <summary>
	/// The flat data array is row-major: cell (3, 2) on a 10-wide map is index 23.
	/// </summary>
	void CreateFloor(JSONNode floor){
		int k = 0;
		// Coins get 1-based indices in scan order, which CreateCoin matches against collected
		// coins, so moving coins in a map shifts these indices.
		int coinCount = 0;

		for (int y = 0; y < mapHeight; y++) {
			for (int x = 0; x < mapWidth; x++) {
				int value = floor[mapWidth * y + x].AsInt;
				if (value == MapLayers.Coin) {
					coinCount++;
					CreateCoin(x, y, coinCount);
				}
				else if (value == MapLayers.JumperToLeft) {
					// Jumpers differ only in Z rotation: +45, -45 or 0 degrees.
					CreateJumper(x, y, maps.jumper, new Vector3 (0, 0, 45));
				}
				else if (value == MapLayers.JumperToRight) {
					CreateJumper(x, y, maps.jumper, new Vector3 (0, 0, -45));
				}
				else if (value == MapLayers.JumperToUp) {
					CreateJumper(x, y, maps.jumper, new Vector3 (0, 0, 0));
				}
				else if (value == MapLayers.Balk || value == MapLayers.BalkEmpty) {
					// Both balk codes use the same prefab, turned 180 degrees about Y at depth 4.
					CreateObj (x, y, maps.balk, new Vector3 (0, 180, 0), 4);
				}
				else if (value == MapLayers.Exit) {
					CreateExit(x, y);
				}
				else if (value == MapLayers.Star) {
					if (curStars < 3) {
						CreateObj(x, y, maps.star, default(Vector3), 0);
					}
					curStars++;
				}
                else if (value == MapLayers.Flipper)
                {
                    CreateObj(x, y, maps.fliper, new Vector3(0, 180, 0), 3);
                }
                else if (value == MapLayers.Bullet)
                {
                    CreateObj(x, y, maps.bullet, default(Vector3));
                }
                else if(value == MapLayers.Gira)
                {
                    giraOnLevel = true;
                }

				k++;
			}
		}
	}

	/// <summary>
	/// Object coordinates are divided by 32 and scaled before use; an x of 96 becomes 3.
	/// </summary>
	void CheckItems(JSONNode layer) {
		JSONArray objects = layer ["objects"].AsArray;

		for (int i = 0; i < objects.Count; i++) {
			string name = objects [i] ["name"];
			float x = objects [i] ["x"].AsFloat / 32 * GameScale;
			float y = objects [i] ["y"].AsFloat / 32 * GameScale;
			float w = objects [i] ["width"].AsFloat / 32 * GameScale;
			float h = objects [i] ["height"].AsFloat / 32 * GameScale;

            // A missing name skips the object.
            if (name != null)
            {
                // The name picks the family and Distance picks the prefab; Distance values outside
                // the listed ones spawn nothing.
                switch (name) {
                    case "Rotator2":
                        if (objects[i]["properties"]["Distance"].AsInt == 2)
                        {
                            Rotator rotator_2 = Instantiate(maps.rotator_2, transform);
                            // The y axis is flipped as for grid tiles, and rotators sit at depth
                            // 4.
                            rotator_2.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            rotator_2.speed = objects[i]["properties"]["Speed"].AsFloat;
                            levelObjects.Add(rotator_2.transform);
                        }
                        else if (objects[i]["properties"]["Distance"].AsInt == 3)
                        {
                            Rotator rotator_3 = Instantiate(maps.rotator_3, transform);
                            rotator_3.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            rotator_3.speed = objects[i]["properties"]["Speed"].AsFloat;
                            levelObjects.Add(rotator_3.transform);
                        }
                        else if (objects[i]["properties"]["Distance"].AsInt == 4)
                        {
                            Rotator rotator_4 = Instantiate(maps.rotator_4, transform);
                            rotator_4.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            rotator_4.speed = objects[i]["properties"]["Speed"].AsFloat;
                            levelObjects.Add(rotator_4.transform);
                        }
                        else if (objects[i]["properties"]["Distance"].AsInt == 5)
                        {
                            Rotator rotator_5 = Instantiate(maps.rotator_5, transform);
                            rotator_5.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            rotator_5.speed = objects[i]["properties"]["Speed"].AsFloat;
                            levelObjects.Add(rotator_5.transform);
                        }
                        else if (objects[i]["properties"]["Distance"].AsInt == 6)
                        {
                            Rotator rotator_6 = Instantiate(maps.rotator_6, transform);
                            rotator_6.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            rotator_6.speed = objects[i]["properties"]["Speed"].AsFloat;
                            levelObjects.Add(rotator_6.transform);
                        }
                        break;
                    // Rotator4 uses the rotator2_* prefabs with the same Distance selection.
                    case "Rotator4":
                        if (objects[i]["properties"]["Distance"].AsInt == 2)
                        {
                            Rotator rotator_2_2 = Instantiate(maps.rotator2_2, transform);
                            rotator_2_2.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            rotator_2_2.speed = objects[i]["properties"]["Speed"].AsFloat;
                            levelObjects.Add(rotator_2_2.transform);
                        }
                        else if (objects[i]["properties"]["Distance"].AsInt == 3)
                        {
                            Rotator rotator_2_3 = Instantiate(maps.rotator2_3, transform);
                            rotator_2_3.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            rotator_2_3.speed = objects[i]["properties"]["Speed"].AsFloat;
                            levelObjects.Add(rotator_2_3.transform);
                        }
                        else if (objects[i]["properties"]["Distance"].AsInt == 4)
                        {
                            Rotator rotator_2_4 = Instantiate(maps.rotator2_4, transform);
                            rotator_2_4.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            rotator_2_4.speed = objects[i]["properties"]["Speed"].AsFloat;
                            levelObjects.Add(rotator_2_4.transform);
                        }
                        else if (objects[i]["properties"]["Distance"].AsInt == 5)
                        {
                            Rotator rotator_2_5 = Instantiate(maps.rotator2_5, transform);
                            rotator_2_5.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            rotator_2_5.speed = objects[i]["properties"]["Speed"].AsFloat;
                            levelObjects.Add(rotator_2_5.transform);
                        }
                        else if (objects[i]["properties"]["Distance"].AsInt == 6)
                        {
                            Rotator rotator_2_6 = Instantiate(maps.rotator2_6, transform);
                            rotator_2_6.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            rotator_2_6.speed = objects[i]["properties"]["Speed"].AsFloat;
                            levelObjects.Add(rotator_2_6.transform);
                        }
                        break;
                    // Only Distance 2 to 4 exist for movers, and Distance is also copied into
                    // range.
                    case "Balka1":
                        if (objects[i]["properties"]["Distance"].AsInt == 2)
                        {
                            Mover mover_2 = Instantiate(maps.mover_2, transform);
                            mover_2.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            // Angle sets the travel direction as a Z rotation.
                            mover_2.transform.eulerAngles = new Vector3(0, 0, objects[i]["properties"]["Angle"].AsInt);
                            mover_2.range = objects[i]["properties"]["Distance"].AsFloat;
                            mover_2.speed = objects[i]["properties"]["Speed"].AsFloat;
                            mover_2.sleep = objects[i]["properties"]["Sleep"].AsFloat;
                            // The sign of Speed becomes side and its magnitude the speed: -2 gives
                            // side -1 and speed 2, and 0 gives side -1.
                            mover_2.side = (mover_2.speed > 0 ? 1 : -1);
                            mover_2.speed = Mathf.Abs(mover_2.speed);
                            mover_2.autoStart = true;
                            levelObjects.Add(mover_2.transform);
                        }
                        else if (objects[i]["properties"]["Distance"].AsInt == 3)
                        {
                            Mover mover_3 = Instantiate(maps.mover_3, transform);
                            mover_3.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            mover_3.transform.eulerAngles = new Vector3(0, 0, objects[i]["properties"]["Angle"].AsInt);
                            mover_3.range = objects[i]["properties"]["Distance"].AsFloat;
                            mover_3.speed = objects[i]["properties"]["Speed"].AsFloat;
                            mover_3.sleep = objects[i]["properties"]["Sleep"].AsFloat;
                            mover_3.side = (mover_3.speed > 0 ? 1 : -1);
                            mover_3.speed = Mathf.Abs(mover_3.speed);
                            mover_3.autoStart = true;
                            levelObjects.Add(mover_3.transform);
                        }
                        else if (objects[i]["properties"]["Distance"].AsInt == 4)
                        {
                            Mover mover_4 = Instantiate(maps.mover_4, transform);
                            mover_4.transform.position = new Vector3(x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 4);
                            mover_4.transform.eulerAngles = new Vector3(0, 0, objects[i]["properties"]["Angle"].AsInt);
                            mover_4.range = objects[i]["properties"]["Distance"].AsFloat;
                            mover_4.speed = objects[i]["properties"]["Speed"].AsFloat;
                            mover_4.sleep = objects[i]["properties"]["Sleep"].AsFloat;
                            mover_4.side = (mover_4.speed > 0 ? 1 : -1);
                            mover_4.speed = Mathf.Abs(mover_4.speed);
                            mover_4.autoStart = true;
                            levelObjects.Add(mover_4.transform);
                        }
                        break;
                }
            }
        }
	}

	/// <summary>
	/// Places a prefab at grid cell (x, y) with the given rotation and depth z.
	/// </summary>
	void CreateObj(int x, int y, ObjectController obj, Vector3 rot = new Vector3(), int z = 0) {
		ObjectController Obj = Instantiate (obj, transform);
		Obj.transform.position = new Vector3 (x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, z);
		Obj.transform.eulerAngles = rot;
		levelObjects.Add (Obj.transform);
	}

	/// <summary>
	/// Same placement as CreateObj for the Jumper type.
	/// </summary>
	void CreateJumper(int x, int y, Jumper obj, Vector3 rot = new Vector3(), int z = 0) {
		Jumper Obj = Instantiate (obj, transform);
		Obj.transform.position = new Vector3 (x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, z);
		Obj.transform.eulerAngles = rot;
		levelObjects.Add (Obj.transform);
	}

	/// <summary>
	/// The Count check ensures dm.lvlsCoins has an entry for curLvl before it is indexed; curLvl 2
	/// needs at least three. A coin whose index is already listed there is not spawned.
	/// </summary>
	void CreateCoin(int x, int y, int ci) {
		bool createCoin = true;
		if (dm.lvlsCoins.Count >= curLvl + 1) {
			for (int i = 0; i < dm.lvlsCoins[curLvl].Count; i++) {
				if (dm.lvlsCoins [curLvl] [i] == ci) {
					createCoin = false;
					break;
				}
			}
		}
		if (createCoin) {
			Coin Obj = Instantiate (maps.coin, transform);
			Obj.coinIndex = ci;
			Obj.transform.position = new Vector3 (x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 0);

			// Gives SetRot 20x - 10y, for example 40 at cell (3, 2).
			Obj.SetRot (20 * x + 10 * (-y));

			levelObjects.Add (Obj.transform);
			coinsOnLevel.Add (Obj);
		}
	}

	/// <summary>
	/// Scales the exit to the camera's visible width at depth 0. That width is
	/// 2·d·tan(fov/2)·aspect, with d = -camera z. For camera z -10, fov 60 and aspect 0.5625, that
	/// is about 6.5, and it is divided by the sprite height for both axes.
	/// </summary>
	void CreateExit(int x, int y) {
		levelFinish = Instantiate (maps.exit, transform);
		levelFinish.transform.position = new Vector3 (x * GameScale - mapWidth / 2, -y * GameScale + mapHeight, 0);

		float objectSize;
		var position = Camera.main.transform.position;
		// Assumes the main camera has a negative z, so the distance comes out positive.
		objectSize = 2.0f * -(position.z) * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float s = objectSize * Camera.main.aspect;
		levelFinish.transform.localScale = new Vector3 (
			s / levelFinish.sprite.bounds.size.y, 
			s / levelFinish.sprite.bounds.size.y, 
			1
		);
	}
    /// <summary>
    /// Same sizing, but centred at x 0 at a given height instead of a grid cell.
    /// </summary>
    public void CreateExit(float y)
    {
        levelFinish = Instantiate(maps.exit, transform);
        levelFinish.transform.position = new Vector3(0, y * GameScale, 0);

        float objectSize;
        var position = Camera.main.transform.position;
        objectSize = 2.0f * -(position.z) * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
        float s = objectSize * Camera.main.aspect;
        levelFinish.transform.localScale = new Vector3(
            s / levelFinish.sprite.bounds.size.y,
            s / levelFinish.sprite.bounds.size.y,
            1
        );
    }
    /// <summary>
    /// Requires an exit created by one of the CreateExit methods.
    /// </summary>
    public void CorrectExit(float y)
    {
        levelFinish.transform.position = new Vector3(0, y * GameScale, 0);
    }
    /// <summary>
    /// Holds the three stars from CreateStars for CorrectStar.
    /// </summary>
    Transform[] starsTR = new Transform[3];
    public void CreateStars()
    {
        // Stars are parked at x 50 until CorrectStar moves them.
        for (int i = 0; i < 3; i++)
        {
            Star Obj = Instantiate(maps.star, transform);
            Obj.transform.position = new Vector3(50, 0, 0);
            levelObjects.Add(Obj.transform);
            starsTR[i] = Obj.transform;
        }
    }
    /// <summary>
    /// i must be 0 to 2, and CreateStars must run first.
    /// </summary>
    public void CorrectStar(float x, float y, int i)
    {
        starsTR[i].transform.position = new Vector3(x, y, 0);
    }
}
