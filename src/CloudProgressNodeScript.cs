/*
 * Reconciles local gun-skin unlocks and level with values kept in the cloud store through
 * NPBinding.CloudServices. Skin data is stored as guns separated by ';' and skins by ',', each
 * slot '1' when unlocked, with five slots per gun. MergeData keeps the union of unlocks and the
 * higher level, writes both back, refreshes the start canvas and then synchronises.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class CloudProgressNodeScript : MonoBehaviour
{
	[SerializeField]
	private StartCanvasController sc;
	[SerializeField]
	private GameObject node1;
	[SerializeField]
	private GameObject node2;
	[SerializeField]
	private GameObject node3;
	[SerializeField]
	private Text levelCurText;
	[SerializeField]
	private Text skinsCurText;
	[SerializeField]
	private Text levelCloudText;
	[SerializeField]
	private Text skinsCloudText;

	private const string kLvlKey = "UserGameLevel";
	private const string kGunsKey = "UserGameGuns";

	private int curIndex;
	private void Start()
	{
	}

	public void OpenNode(int i)
	{
		Debug.Log("====>OpenNode");
	}

	public void CloseAll()
	{
		node1.SetActive(false);
		node2.SetActive(false);
		node3.SetActive(false);
	}

	public void Next()
	{
	}

	private int CountGunsServer(string server)
	{
		// Guns or skin slots missing from the string count as locked; for "1,0,1;1" with two guns,
		// the count is 3.
		string[] gunsOpenedServer = !String.IsNullOrEmpty(server) ? server.Split(';') : new string[0];
		int countNumber = 0;

		for (int i = 0; i < DataManager.instance.gunsInGame; i++)
		{
			string[] skins = i >= gunsOpenedServer.Length ? new string[0] : gunsOpenedServer[i].Split(',');

			for (int j = 0; j < 5; j++)
			{
				int gunOpened = j >= skins.Length || String.IsNullOrEmpty(skins[j]) ? 0 : int.Parse(skins[j]);

				if (gunOpened == 1)
				{
					countNumber += 1;
				}
			}
		}

		return countNumber;
	}

	/// <summary>
	/// Counts the same five slots per gun as CountGunsServer, but from local data.
	/// </summary>
	private int CountGunsLocal()
	{
		int countNumber = 0;
		for (int i = 0; i < DataManager.instance.gunsInGame; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				int gunOpened = DataManager.instance.GetGunSkin(i, j);

				if (gunOpened == 1)
				{
					countNumber += 1;
				}
			}
		}

		return countNumber;
	}

	private string MergeGuns(string server)
	{
		string[] gunsOpenedServer = !String.IsNullOrEmpty(server) ? server.Split(';') : new string[0];
		string gunString = String.Empty;

		for (int i = 0; i < DataManager.instance.gunsInGame; i++)
		{
			string[] skins = i >= gunsOpenedServer.Length ? new string[0] : gunsOpenedServer[i].Split(',');

			for (int j = 0; j < 5; j++)
			{
				int gunOpened = DataManager.instance.GetGunSkin(i, j);
				int gunOpenedServer = j >= skins.Length || String.IsNullOrEmpty(skins[j]) ? 0 : int.Parse(skins[j]);

				// An unlock on either side wins, and it is also written into local data, so the
				// merge never relocks a skin.
				if (gunOpened == 1 || gunOpenedServer == 1)
				{
					gunString += 1;
					DataManager.instance.SetGunSkin(i, j, 1);
				}
				else
				{
					gunString += 0;
				}
				gunString += ',';
			}

			// The trailing ',' of each gun and the final ';' are trimmed; for two guns the result
			// looks like "1,0,0,0,0;0,1,0,0,0".
			gunString = gunString.Remove(gunString.Length - 1);
			gunString += ';';
		}
		
		
		gunString = gunString.Remove(gunString.Length - 1);
		return gunString;
	}

	public void MergeData()
	{
		string gunString = MergeGuns(NPBinding.CloudServices.GetString(kGunsKey));
		NPBinding.CloudServices.SetString(kGunsKey, gunString);

		int tempLvl = (int)NPBinding.CloudServices.GetLong(kLvlKey);

		// The level only moves forward: the larger of the cloud and local values is kept and
		// written back to the cloud.
		if (tempLvl > DataManager.instance.curLevel)
		{
			DataManager.instance.curLevel = tempLvl;
		}
		NPBinding.CloudServices.SetLong(kLvlKey, DataManager.instance.curLevel);

		// The UI is refreshed after both merges and before synchronising, so it already shows the
		// merged values.
		sc.UpdateAfterSync();
		CloudSynchronise();
	}

	private void CloudSynchronise()
	{
		NPBinding.CloudServices.Synchronise();
	}

}
